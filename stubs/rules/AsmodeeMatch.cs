// Stand-in for the rules engine's online game state (IronCanis.match.AsmodeeMatch): the game server's status report
// for the game, and the local player's side of an online game (set up by InitAsmodeeMatch, its state kept on the game
// server, forfeit sent to the game server). The in-process server commits each alliance action as it is sent, so none
// is left uncommitted.
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using Canis.utils.ids;
using com.daysofwonder.async;
using Google.Protobuf;
using IronCanis.networking.protobuf;

namespace IronCanis.match
{
    public class AsmodeeMatch
    {
        private readonly List<GameLogMessage> allianceMessages = new List<GameLogMessage>();

        public AsmodeeMatch(byte[] gameState)
        {
            CurrentGameState = gameState == null ? null : IronGameState.Parser.ParseFrom(gameState);
        }

        // True once the online game is set up for the local player.
        public bool Initialized { get; private set; }

        public IronGameState CurrentGameState { get; private set; }

        public GameID GameID { get; private set; }

        public int LocalPlayerId { get; private set; }

        public bool IsLocalPlayer(AccountID player) => player?._ID == LocalPlayerId;

        // The local seat, to play, ran out of idle time on the game server since the last action committed.
        public bool TimedOutPrevSelection { get; set; }

        public void Init(long gameId, int localPlayerId)
        {
            GameID = new GameID(gameId);
            GameServer.Game game = CoreApplication.Instance.ScalableServerManager.Server.Find(gameId);
            TimedOutPrevSelection = game?.TimedOut == true && game.ActivePlayer == localPlayerId;
            LocalPlayerId = localPlayerId;
            Initialized = true;
        }

        // The game's state becomes the one the game server holds for the game.
        public void Store(IronGameState state)
        {
            CurrentGameState = state;
            CoreApplication.Instance.ScalableServerManager.Server.UpdateState(GameID._ID, LocalPlayerId, state.ToByteString());
        }

        // The local player gives up the game on the game server.
        public void Forfeit()
        {
            CoreApplication.Instance.ScalableServerManager.GameWorkflow.GameForfeit((error, forfeited) => { }, GameID._ID);
        }

        // The game server's status report for the game, once it is set up.
        public StatusReport Report => Initialized ? CoreApplication.Instance.ScalableServerManager.Server
            .CurrentGames(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer).Find(r => r.GameId == GameID._ID) : null;

        public bool IsLiveGame { get; set; }

        // Human players of the report (AI seats have no account) who have neither forfeited nor timed out.
        public int PlayersInGame => Report == null ? 0 : Report.Players.Count(p => p.WWWId != 0 && !Report.Forfeiters.Contains(p.Id) && !Report.TimedOutPlayers.Contains(p.Id));

        public IEnumerable<GameLogMessage> GetAllianceMessages() => allianceMessages;

        // The version of the latest alliance action kept.
        public int GetAllianceStateVersion() => allianceMessages.Count == 0 ? 0 : allianceMessages.Max(m => m.GetVersion());

        public void UpdateAllianceActions(GameLogMessage message)
        {
            allianceMessages.Add(message);
        }

        public List<string> GetUncommittedAllianceActions() => new List<string>();

        // Actions left uncommitted at the end of a round go stale; none is left uncommitted here.
        public void ClearStaleActions()
        {
        }
    }
}
