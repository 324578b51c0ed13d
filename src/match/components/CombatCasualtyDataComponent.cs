/*
 * Holds the sword, fortification and skull counts of a combat's casualties, marking the component
 * dirty only when a value changes.
 */
using solnerex.core.data.composition;

namespace iron.match.components
{
    public class CombatCasualtyDataComponent : VersionedDataComponent
    {
        public int Swords { get; private set; }
        public int Fortifications { get; private set; }
        public int Skulls { get; private set; }

        public CombatCasualtyDataComponent(int swords, int fortifications, int skulls)
        {
            // Going through UpdateWith means any non-zero starting value marks the component
            // dirty.
            UpdateWith(swords, fortifications, skulls);
        }

        /// <summary>
        /// If all three are already zero, nothing is marked dirty.
        /// </summary>
        public void Reset()
        {
            UpdateWith(0, 0, 0);
        }

        /// <summary>
        /// Each value is compared on its own, so one call can run markDirty up to three times.
        /// </summary>
        public void UpdateWith(int swords, int fortifications, int skulls)
        {
            if (Swords != swords)
            {
                Swords = swords;
                markDirty();
            }

            if (Fortifications != fortifications)
            {
                Fortifications = fortifications;
                markDirty();
            }

            if (Skulls != skulls)
            {
                Skulls = skulls;
                markDirty();
            }
        }
    }
}
