// Stand-in for the publisher SDK (AsmodeeNet): a received chat message as the chat shows it.
namespace AsmodeeNet.Network.ScalableServer.Chat
{
    public class ChatEntry
    {
        public ChatEntry(ChatEntryRaw raw)
        {
            Raw = raw;
            TextInterpreted = raw.Text;
        }

        public ChatEntryRaw Raw { get; }

        public string PlayerName => Raw.PlayerName;

        public int CodeSystem => Raw.CodeSystem;

        public string TextInterpreted;

        public string DateTimeInterpreted;
    }
}
