using Canis.utils.ids;
using solnerex.core.data.composition;

namespace iron.chat.components
{
    /// <summary>
    /// Provides house state to pact renderers.
    /// </summary>
    /// <seealso cref="VersionedDataComponent" />
    public class PlayerPactDataComponent : VersionedDataComponent
    {
        /// <summary>
        /// Gets the pact.
        /// </summary>
        public AllianceMessenger.Pact Pact { get; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPactDataComponent"/> class.
        /// </summary>
        /// <param name="pact">The pact.</param>
        public PlayerPactDataComponent(AllianceMessenger.Pact pact)
        {
            // Pact is always null when the constructor runs, so this only returns early for a null
            // pact, which then never marks the component dirty.
            if (Pact == pact) return;

            Pact = pact;
            markDirty();
        }
    }
}
