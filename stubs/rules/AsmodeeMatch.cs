// Stand-in for the rules engine's online game state (IronCanis.match.AsmodeeMatch): what the game server last
// sent about the game. The in-process server sends no status report, and it commits each alliance action as
// it is sent, so none is left uncommitted.
using System.Collections.Generic;
using System.Linq;
using com.daysofwonder.async;

namespace IronCanis.match
{
    public class AsmodeeMatch
    {
        private readonly List<GameLogMessage> allianceMessages = new List<GameLogMessage>();

        public AsmodeeMatch(byte[] gameState)
        {
            CurrentGameState = gameState;
        }

        public bool Initialized => true;

        public byte[] CurrentGameState { get; }

        public StatusReport Report { get; set; }

        public IEnumerable<GameLogMessage> GetAllianceMessages() => allianceMessages;

        // The version of the latest alliance action kept.
        public int GetAllianceStateVersion() => allianceMessages.Count == 0 ? 0 : allianceMessages.Max(m => m.GetVersion());

        public void UpdateAllianceActions(GameLogMessage message)
        {
            allianceMessages.Add(message);
        }

        public List<string> GetUncommittedAllianceActions() => new List<string>();
    }
}
