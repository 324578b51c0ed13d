/*
 * Shows the leave button while the local player is in a game that has not started, and on click
 * leaves that game through LobbyGameList.
 */
using solnerex.core;
using solnerex.core.data.composition;
using iron.match.create;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyLeaveGameButton : VersionedSubscriber<GamePlayersComponent>
    {
        [SerializeField] private GameObject leaveGameButton;

        protected override void dirtyUpdate()
        {
            GameDetailsComponent gameDetails = model.GetOne<GameDetailsComponent>();

            bool shouldShow = model.LocalPlayerInGame && !gameDetails.InProgress;
            leaveGameButton.SetActive(shouldShow);
        }

        public void Event_LeaveLobbyGame()
        {
            GameDetailsComponent gameDetails = model.GetOne<GameDetailsComponent>();
            long gameId = gameDetails.GameId;

            // In a friend game, the first player forfeits the whole game while anyone else
            // declines the invitation; other games are simply left.
            if (gameDetails.IsFriendGame) {
                if (AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId == model.Players[0].WWWId) {
                    Finder.FindOrThrow<LobbyGameList>().ForfeitFriendGame(gameId);
                } else {
                    Finder.FindOrThrow<LobbyGameList>().AnswerFriendMatchInvite(gameId, false);
                }
            } else {
                Finder.FindOrThrow<LobbyGameList>().LeaveGame(gameId);
            }
        }
    }
}
