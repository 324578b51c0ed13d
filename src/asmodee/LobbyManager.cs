/*
 * Ties the lobby scene to the server workflows. Enabling enters the lobby and subscribes to player
 * list updates and game creation; disabling removes both handlers and exits the lobby. A created
 * game with invitedBy 0 starts an online match at once. Lobby entry and exit are reported to
 * analytics.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using com.daysofwonder.async;
using solnerex.core;
using solnerex.core.commands;
using iron.asmodee.analytics;
using iron.match.commands;
using iron.scenes;
using UnityEngine;
using Utils;
using GameDetails = com.daysofwonder.async.GameDetails;

namespace iron.asmodee
{
    public class LobbyManager : MonoBehaviour
    {
        private void OnEnable()
        {
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyPlayersUpdated += updateLobbyPlayers;
           
            CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.EnterLobby(LobbyEntered);
            CoreApplication.Instance.ScalableServerManager.GameWorkflow.gameCreatedListener += gameCreated;
        }

        private void OnDisable() {
            // The null checks let teardown proceed even when the application or its server manager
            // is no longer available.
            if (CoreApplication.Instance != null && CoreApplication.Instance.ScalableServerManager != null) {
                if (CoreApplication.Instance.ScalableServerManager.LobbyWorkflow != null) {
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.LobbyPlayersUpdated -=
                        updateLobbyPlayers;
                    
                    CoreApplication.Instance.ScalableServerManager.LobbyWorkflow.ExitLobby();
                }

                if (CoreApplication.Instance.ScalableServerManager.GameWorkflow != null) {
                    CoreApplication.Instance.ScalableServerManager.GameWorkflow.gameCreatedListener -= gameCreated;
                }
            }
        }

        /// <summary>
        /// Only logs the lobby players' names, separated by commas.
        /// </summary>
        private void updateLobbyPlayers(IList<Player> players) {
            Debug.Log("Players in lobby: " + StringUtil.JoinString(players.Select((player) => player.Name), ", "));
        }

        private void gameCreated(int invitedBy, int localPlayerId, GameDetails gameDetails)
        {
            Debug.Log("LobbyManager.gameCreated." + " invitedBy: " + invitedBy + ", localPlayerId: " + localPlayerId + ", GameId: " + gameDetails.GameId + ", Player Count: " + gameDetails.Players.Count);

            // Only games with invitedBy 0 start a match here; all others are ignored by this
            // handler.
            if (invitedBy == 0)
            {
                CommandUtil.Execute(new StartOnlineMatch(gameDetails.GameId, gameDetails.Players.ToList(), false, gameDetails.Configuration, gameDetails.UserData, null, null));
            }
        }

        /// <summary>
        /// Reports leaving to analytics: a scene change to Landing, a lobby stop with reason quit,
        /// and removal of joined but unstarted tables.
        /// </summary>
        public void Event_LeaveLobby() {
            Finder.FindOrThrow<ScreenDisplayAnalyticsManager>().ChangeScene(SceneNames.Landing);
            Finder.FindOrThrow<LobbyAnalyticsManager>().LobbyStop("quit");

            Finder.FindOrThrow<TableAnalyticsManager>().RemoveAllJoinedButNotStartedGames();
        }

        /// <summary>
        /// Lobby start is reported only when entering succeeded.
        /// </summary>
        private void LobbyEntered(bool successful) {
            if (successful) {
                Finder.FindOrThrow<LobbyAnalyticsManager>().LobbyStart();
            }
        }
    }
}
