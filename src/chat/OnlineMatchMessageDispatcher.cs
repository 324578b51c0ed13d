/*
 * Sends game log messages in online matches. A truncated JSON copy goes to the chat server, and
 * only some messages are also written to the local session. The session writer passed in must also
 * be the IronBaseMatch, since it is cast to that type.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using Canis.attributes;
using Canis.json;
using Canis.utils.ids;
using solnerex.core.match;
using solnerex.core.session;
using iron.match;
using IronCanis.attributes;
using IronCanis.data;
using IronCanis.match;
using IronCanis.networking.messages;

namespace iron.chat
{
    public class OnlineMatchMessageDispatcher : ILogMessageDispatcher
    {
        private readonly ISessionWriter writer;
        private readonly IronBaseMatch ironMatch;
        private readonly AsmodeeNet.Network.ScalableServer.Chat.ChatWorkflow chatWorkflow;

        public OnlineMatchMessageDispatcher(ISessionWriter sessionWriter)
        {
            writer = sessionWriter;
            chatWorkflow = CoreApplication.Instance.ScalableServerManager.ChatWorkflow;
            // The cast throws InvalidCastException if the writer is not an IronBaseMatch.
            ironMatch = (IronBaseMatch)sessionWriter;
        }

        public void SendMessage(GameLogMessage message, bool reportingToRulesEngine = false)
        {
            message.Truncate();
            var json = JSON.ToJSON(message);
            var logType = message.GetLogType();

            // Messages with the reporting flag set stay off the server; a missing chat workflow
            // skips the send.
            if (logType != LogTypes.PublicAnnouncement && !reportingToRulesEngine) //public announcements are for watchers
                chatWorkflow?.SendMessage(json, ironMatch.GameID._ID, codeSystem: ChatCodes.GameLogCode);

            var receiver = message.GetReceiver();
            var receivingPlayer = ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(receiver);

            // A message is written locally only if it is a reconnect replay or a private message
            // to an AI player; an unknown receiver counts as not AI.
            if (message.IsReconnect() || logType == LogTypes.Private && (receivingPlayer?.GetAttribute(TCAttributes.IsAIPlayer).Value ?? false))
            {
                var gameMessage = new IronGameLogMessage { message = message };

                writer.Write(gameMessage);
            }
        }
    }
}
