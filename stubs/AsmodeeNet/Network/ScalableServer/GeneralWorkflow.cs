// Stand-in for the publisher SDK (AsmodeeNet): the server's statistics and the state of one's games.
using System;
using System.Collections.Generic;
using System.Linq;
using com.daysofwonder.async;

namespace AsmodeeNet.Network.ScalableServer
{
    /// <summary>
    /// Answers from the in-process GameServer instead of over a network: each call reads or changes
    /// the server at once and queues its callback on the ServerConnection for a later frame. While
    /// asked, statistics are counted from the server's lists and resent on every lobby change.
    /// </summary>
    public class GeneralWorkflow
    {
        public struct ServerStatistics
        {
            public int connectedPlayers;
            public int players;
            public int hostedGames;
        }

        private readonly GameServer server;
        private readonly ServerConnection connection;
        private readonly AuthenticationWorkflow authentication;
        private bool statisticsAsked;

        public event Action<ServerStatistics?> ServerStatisticsDidChange;

        public ServerStatistics? LatestServerStatistics { get; private set; }

        public GeneralWorkflow(GameServer server, ServerConnection connection, AuthenticationWorkflow authentication)
        {
            this.server = server;
            this.connection = connection;
            this.authentication = authentication;
            server.LobbyChanged += sendStatistics;
        }

        /// <summary>
        /// True: the statistics now and on each change; false: no more.
        /// </summary>
        public void AskServerStatistics(bool ask)
        {
            statisticsAsked = ask;
            sendStatistics();
        }

        public void GetCurrentGamesInformation(Action<ErrorCode?, List<StatusReport>> onReceived)
        {
            List<StatusReport> games = server.CurrentGames(authentication.AuthenticatedPlayer);
            connection.Deliver(() => onReceived(null, games));
        }

        /// <summary>
        /// The state of one of this player's started games, with the game's own data as last stored on the server.
        /// </summary>
        public void GetGameInformation(Action<ErrorCode?, StatusReport> onReceived, long gameId, bool full = true)
        {
            StatusReport report = server.CurrentGames(authentication.AuthenticatedPlayer).Find(r => r.GameId == gameId);
            connection.Deliver(() => onReceived(report == null ? ErrorCode.ErrorGameNotFound : null, report));
        }

        public void AddIgnore(Action<ErrorCode?> onAdded, int wwwId)
        {
            server.Ignore(authentication.AuthenticatedPlayer, wwwId);
            connection.Deliver(() => onAdded(null));
        }

        private void sendStatistics()
        {
            if (!statisticsAsked)
            {
                return;
            }
            var statistics = new ServerStatistics
            {
                connectedPlayers = server.Online.Count,
                players = server.Games.Sum(game => game.Details.Players.Count),
                hostedGames = server.Games.Count
            };
            connection.Deliver(() =>
            {
                LatestServerStatistics = statistics;
                ServerStatisticsDidChange?.Invoke(statistics);
            });
        }
    }
}
