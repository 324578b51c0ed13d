// Stand-in for the publisher SDK (AsmodeeNet): the lobby as one client sees it: its tables and players, kept up to
// date while the client is in it, and the table requests.
using System;
using System.Collections.Generic;
using System.Linq;
using com.daysofwonder;
using com.daysofwonder.async;
using JoinError = com.daysofwonder.async.LobbyJoinDeniedRequest.Types.JoinError;
using StartError = com.daysofwonder.async.LobbyStartGameDeniedRequest.Types.StartError;

namespace AsmodeeNet.Network.ScalableServer
{
    /// <summary>
    /// Plays the lobby against the in-process GameServer instead of a network: the table requests
    /// change the server at once and queue their callbacks on the ServerConnection for a later
    /// frame. While entered, the whole table and player lists are resent on every lobby change and
    /// on each connection beat, and a player joining a table is passed on as NewPlayer.
    /// </summary>
    public class LobbyWorkflow
    {
        private readonly GameServer server;
        private readonly ServerConnection connection;
        private readonly AuthenticationWorkflow authentication;
        private bool inLobby;

        public event Action<IList<GameDetails>> LobbyGamesUpdated;
        public event Action<IList<Player>> LobbyPlayersUpdated;
        public event Action<GameDetails, int> NewPlayer;

        /// <summary>
        /// Null until the lobby was entered.
        /// </summary>
        public IList<Player> LobbyPlayers { get; private set; }

        public IList<GameDetails> LobbyGames { get; private set; }

        public LobbyWorkflow(GameServer server, ServerConnection connection, AuthenticationWorkflow authentication)
        {
            this.server = server;
            this.connection = connection;
            this.authentication = authentication;
            server.LobbyChanged += sendLobby;
            connection.Beat += sendLobby;
            server.PlayerJoined += (details, playerId) =>
            {
                if (inLobby)
                {
                    connection.Deliver(() => NewPlayer?.Invoke(details, playerId));
                }
            };
        }

        public void EnterLobby(Action<bool> onEntered)
        {
            Player player = authentication.AuthenticatedPlayer;
            inLobby = player != null;
            connection.Deliver(() => onEntered(inLobby));
            if (inLobby)
            {
                server.EnterLobby(player);
            }
        }

        public void ExitLobby()
        {
            if (inLobby)
            {
                inLobby = false;
                server.LeaveLobby(authentication.AuthenticatedPlayer);
            }
        }

        /// <summary>
        /// The request's further fields the game leaves unset.
        /// </summary>
        public void CreateGame(Action<ErrorCode?, GameDetails> onCreated, GameConfiguration configuration, string password = "", params object[] unset)
        {
            GameDetails details = server.CreateGame(authentication.AuthenticatedPlayer, configuration, password);
            connection.Deliver(() => onCreated(null, details));
        }

        public void JoinGame(Action<ErrorCode?, JoinError?, GameDetails> onJoined, long gameId, string password, byte[] userData)
        {
            JoinError? error = server.JoinGame(authentication.AuthenticatedPlayer, gameId, password, userData);
            GameDetails details = server.LobbyGames.FirstOrDefault(game => game.GameId == gameId);
            connection.Deliver(() => onJoined(null, error, details));
        }

        public void LeaveGame(Action<ErrorCode?, GameDetails> onLeft, long gameId)
        {
            GameDetails details = server.LeaveGame(authentication.AuthenticatedPlayer, gameId);
            connection.Deliver(() => onLeft(details == null ? ErrorCode.ErrorGameNotFound : null, details));
        }

        public void StartGame(Action<ErrorCode?, StartError?, GameDetails> onStarted, long gameId, bool allowTimeOut, byte[] data)
        {
            GameDetails details = server.StartGame(gameId);
            connection.Deliver(() => onStarted(null, details == null ? StartError.GameIdNonexistent : null, details));
        }

        private void sendLobby()
        {
            if (!inLobby)
            {
                return;
            }
            List<GameDetails> games = server.LobbyGames;
            List<Player> players = server.LobbyPlayers.ToList();
            connection.Deliver(() =>
            {
                LobbyGames = games;
                LobbyPlayers = players;
                LobbyPlayersUpdated?.Invoke(players);
                LobbyGamesUpdated?.Invoke(games);
            });
        }
    }
}
