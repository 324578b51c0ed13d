// Stand-in for the publisher SDK (AsmodeeNet): the requests about one's games, and the news that a game was made.
using System;
using System.Collections.Generic;
using System.Linq;
using com.daysofwonder.async;

namespace AsmodeeNet.Network.ScalableServer
{
    public class GameWorkflow
    {
        private readonly GameServer server;
        private readonly ServerConnection connection;
        private readonly AuthenticationWorkflow authentication;

        /// <summary>
        /// Who invited (0 for a lobby table), the local player's id in the game, the game.
        /// </summary>
        public event Action<int, int, GameDetails> gameCreatedListener;

        /// <summary>
        /// A seat stored a game's state: the game, the seat (per-game id), the turn (the server counts none: 0), the state, the seats' clocks.
        /// </summary>
        public event Action<long, int, int, byte[], List<StatusReport.Types.PlayerClock>> gameStateUpdatedListener;

        public GameWorkflow(GameServer server, ServerConnection connection, AuthenticationWorkflow authentication)
        {
            this.server = server;
            this.connection = connection;
            this.authentication = authentication;
            connection.GameCreatedRequestReceived += (request, packetId) =>
            {
                int localId = request.Details.Players.Find(player => player.WWWId == authentication.AuthenticatedPlayer?.WWWId)?.Id ?? 0;
                gameCreatedListener?.Invoke(request.InvitedBy, localId, request.Details);
            };
            server.StateUpdated += (wwwId, game, playerId) => connection.deliverTo(wwwId, () =>
                gameStateUpdatedListener?.Invoke(game.Details.GameId, playerId, 0, game.Data.ToByteArray(), game.Clocks.ToList()));
        }

        /// <summary>
        /// This client now looks at the game: the server's news of it come to this client.
        /// </summary>
        public void SwitchToGame(long gameId)
        {
            connection.SendSwitchedToGameRequest(gameId);
        }

        /// <summary>
        /// This client no longer looks at the game.
        /// </summary>
        public void LeaveGame(long gameId)
        {
            if (connection.SwitchedToGameId == gameId)
            {
                connection.SendSwitchedToGameRequest(0);
            }
        }

        public void GameForfeit(Action<ErrorCode?, bool?> onForfeited, long gameId)
        {
            bool forfeited = server.Forfeit(authentication.AuthenticatedPlayer, gameId);
            connection.Deliver(() => onForfeited(forfeited ? null : ErrorCode.ErrorGameNotFound, forfeited));
        }
    }
}
