/*
 * Sends game log messages in offline matches by writing each one to the session writer as an
 * IronGameLogMessage; the reporting flag is ignored.
 */
using IronCanis.match;
using IronCanis.networking.messages;
using solnerex.core.session;

namespace iron.chat
{
    public class OfflineMatchMessageDispatcher : ILogMessageDispatcher
    {

        private ISessionWriter writer;

        public OfflineMatchMessageDispatcher(ISessionWriter sessionWriter)
        {
            writer = sessionWriter;
        }

        public void SendMessage(GameLogMessage message, bool reportingToRulesEngine = false)
        {
            writer.Write(new IronGameLogMessage { message = message });
        }
    }
}
