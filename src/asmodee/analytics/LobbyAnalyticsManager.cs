/*
 * Logs lobby start and stop analytics events that combine server-wide statistics, counts from the
 * local lobby lists, and the player's analytics properties. LobbyStart attaches a statistics
 * handler, then requests statistics. That handler detaches itself on the first value it receives
 * and logs the start event. LobbyStop turns requests off and reads the latest cached statistics at
 * once. Both paths swallow every exception, so any failure just drops the event.
 */
using System;
using System.Linq;
using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using iron.iap;
using iron.match.screens;
using UnityEngine;

namespace iron.asmodee.analytics {
    public class LobbyAnalyticsManager : MonoBehaviour {
        public void LobbyStart() {
            // Got the number of players Online right now because i don't know when the google callback will be called
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.ServerStatisticsDidChange += LobbyStart_GotServerStatistics;
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.AskServerStatistics(true);
        }
        
        /// <summary>
        /// A null statistics value leaves the handler attached, so it waits for a later event that
        /// carries a value.
        /// </summary>
        private void LobbyStart_GotServerStatistics(GeneralWorkflow.ServerStatistics? ServerStats) {
            try {
                if (ServerStats.HasValue) {
                    // Detaching first stops later statistics changes from logging more start
                    // events.
                    CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.ServerStatisticsDidChange -= LobbyStart_GotServerStatistics;
                    
                    GeneralWorkflow.ServerStatistics server = ServerStats.Value;

                    var playersOnLobby = CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyPlayers.Count;
                    // Counts the players seated in lobby games by summing each game's player list:
                    // games of 3 and 4 players give 7.
                    var gameInLobby = CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGames.Sum(g => g.Players.Count);
                    var gamesHosted = CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGames.Count();
                    
                    var player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
                    if(player != null)
                    {
                        CoreApplication.Instance.AnalyticsManager.SetKarma(player.Karma);
                        CoreApplication.Instance.AnalyticsManager.SetEloRating((int)player.RankScore);
                        CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
                    }
                    AnalyticsEvents.LogLobbyStartEvent(server.connectedPlayers, playersOnLobby, gameInLobby, server.players, gamesHosted, server.hostedGames);
                }
            }
            catch (Exception) {
            }
        }

        public void LobbyStop(string reason) {
            try {
                CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.AskServerStatistics(false);

                // Value throws when no statistics have arrived yet. The catch below swallows that,
                // and no stop event is logged.
                var statistics = CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.LatestServerStatistics.Value;

                // Unlike the start handler, a null lobby list counts as zero here.
                var playersOnLobby = CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyPlayers?.Count ?? 0;
                var gameInLobby = CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGames?.Sum(g => g.Players.Count) ?? 0;
                var gamesHosted = CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyGames?.Count() ?? 0;

                var player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
                if(player != null)
                {
                    CoreApplication.Instance.AnalyticsManager.SetKarma(player.Karma);
                    CoreApplication.Instance.AnalyticsManager.SetEloRating((int)player.RankScore);
                    CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
                }

                AnalyticsEvents.LogLobbyStopEvent(statistics.connectedPlayers, playersOnLobby, gameInLobby, statistics.players, gamesHosted, statistics.hostedGames, reason);
            }
            catch (Exception) {
            }
        }
    }
}
