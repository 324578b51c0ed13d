// Stand-in for the publisher SDK (AsmodeeNet): the chat of the games, kept in-process; a message sent is
// echoed back to the sender as received. A message reaches the client only while it looks at its game (the
// lobby's, game 0, while it looks at none and is in the lobby).
using System.Collections.Generic;

namespace AsmodeeNet.Network.ScalableServer.Chat
{
    public class ChatWorkflow
    {
        private readonly Dictionary<long, List<ChatEntryRaw>> history = new Dictionary<long, List<ChatEntryRaw>>();

        public event System.Action<ChatEntryRaw> ChatReceived;

        public event System.Action<List<ChatEntryRaw>> ChatHistoryReceived;

        // Posts a message (of a code system: game log, playmat chat, ...) to the game's chat.
        public void SendMessage(string text, long gameId, int codeSystem)
        {
            var user = AsmodeeNet.Foundation.CoreApplication.Instance?.OAuthGate.UserDetails;
            Post(new ChatEntryRaw { Text = text, CodeSystem = codeSystem, GameID = gameId, GlobalPlayerID = user?.UserId ?? 0, PlayerName = user?.LoginName });
        }

        /// <summary>
        /// Not in the SDK: a message arriving in a game's chat from another player (or the server, player 0).
        /// </summary>
        public void Post(ChatEntryRaw entry)
        {
            entry.Date = System.DateTime.Now;
            messages(entry.GameID).Add(entry);
            var server = AsmodeeNet.Foundation.CoreApplication.Instance?.ScalableServerManager;
            if (entry.GameID == server?.ServerConnection.SwitchedToGameId && (entry.GameID != 0 || server.Server.LobbyPlayers.Contains(server.AuthenticationWorkflow.AuthenticatedPlayer)))
            {
                ChatReceived?.Invoke(entry);
            }
        }

        // Sends the game's chat so far through ChatHistoryReceived.
        public void RefreshHistory(long gameId)
        {
            ChatHistoryReceived?.Invoke(new List<ChatEntryRaw>(messages(gameId)));
        }

        private List<ChatEntryRaw> messages(long gameId)
        {
            if (!history.TryGetValue(gameId, out var list))
            {
                history.Add(gameId, list = new List<ChatEntryRaw>());
            }
            return list;
        }
    }
}
