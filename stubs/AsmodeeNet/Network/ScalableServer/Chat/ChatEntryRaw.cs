// Stand-in for the publisher SDK (AsmodeeNet): a chat message as the server sends it.
namespace AsmodeeNet.Network.ScalableServer.Chat
{
    public class ChatEntryRaw
    {
        public string Text;
        public int CodeSystem;
        public int GlobalPlayerID;
        public string PlayerName;
        public long GameID;
        public System.DateTime Date;
    }
}
