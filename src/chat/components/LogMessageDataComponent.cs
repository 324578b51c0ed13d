using Canis.utils.ids;
using solnerex.core.data.composition;
using IronCanis.match;

namespace iron.chat.components
{
    /// <summary>
    /// Holds and gives access to data for a GameLog message.
    /// </summary>
    /// <seealso cref="DataComponent" />
    public class LogMessageDataComponent : DataComponent
    {
        /// <summary>
        /// Every property reads through to this message, so a null message makes them all fail on
        /// first access.
        /// </summary>
        private readonly GameLogMessage message;
        
        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public GameLogMessage Message => message;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id => message.GetID();

        /// <summary>
        /// Gets the log text.
        /// </summary>
        /// <value>The log text.</value>
        public string LogText => message.GetText();

        /// <summary>
        /// Gets the flavor.
        /// </summary>
        /// <value>The flavor.</value>
        public string Flavor => message.GetFlavor();

        /// <summary>
        /// Gets the player id for the receiver.
        /// </summary>
        /// <value>The receiver.</value>
        public AccountID Receiver => message.GetReceiver();

        /// <summary>
        /// Gets the requester.
        /// </summary>
        /// <value>The requester.</value>
        public AccountID Requester => message.GetRequester();

        /// <summary>
        /// Gets the region id.
        /// </summary>
        /// <value>The region.</value>
        public EntityID Region => message.GetRegion();

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageDataComponent"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public LogMessageDataComponent(GameLogMessage message)
        {
            this.message = message;
        }
    }
}
