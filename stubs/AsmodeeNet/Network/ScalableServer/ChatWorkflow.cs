// Stand-in for the publisher SDK (AsmodeeNet): the chat of the games, kept in-process.
using System.Collections.Generic;

namespace AsmodeeNet.Network.ScalableServer
{
    public class ChatWorkflow
    {
        private readonly Dictionary<long, List<(string text, int code)>> history = new Dictionary<long, List<(string, int)>>();

        // Posts a message (of a code system: game log, playmat chat, ...) to the game's chat.
        public void SendMessage(string text, long gameId, int codeSystem)
        {
            if (!history.TryGetValue(gameId, out var messages))
            {
                messages = new List<(string, int)>();
                history.Add(gameId, messages);
            }
            messages.Add((text, codeSystem));
        }
    }
}
