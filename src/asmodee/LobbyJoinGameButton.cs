/*
 * Drives a lobby game's join button. The label reads continue when the local player is in an
 * in-progress game and join otherwise. The button stays clickable unless the local player already
 * sits in an unstarted game with no pending invitation. A click first checks expansion ownership.
 * It then opens the password panel, answers a pending friend invitation, or joins through
 * LobbyGameList, passing the chosen house when house selection applies.
 */
using AsmodeeNet.Foundation;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.composition;
using iron.match.create;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using iron.iap;

namespace iron.asmodee
{
    public class LobbyJoinGameButton : VersionedSubscriber<GamePlayersComponent>
    {
        private const string JoinGameKey = "lobby.joingame";
        private const string ContinueGameKey = "lobby.continuegame";

        [SerializeField] private TMP_Text buttonText;
        [SerializeField] private LobbyEnterPasswordPanel enterPasswordPanel;
        [SerializeField] private Animator productAnimator;
        
        /// <summary>
        /// Animator parameter hashes, computed once, used to show the purchase prompt.
        /// </summary>
        private static readonly int On = Animator.StringToHash("On");
        private static readonly int ADWD = Animator.StringToHash("ADWD");
        private static readonly int AFFC = Animator.StringToHash("AFFC");

        private int localPlayer => CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId;

        /// <summary>
        /// True for a friend game the local player has not yet accepted and whose first player is
        /// not the local player.
        /// </summary>
        private bool localPlayerHasInvitation => model.GetOne<GameDetailsComponent>().IsFriendGame
                                                    && !model.HasLocalPlayerAcceptedInvitation()
                                                    && model.Players[0].WWWId != localPlayer;

        protected override void dirtyUpdate() {
            var localPlayerInProgressGame = model.LocalPlayerInGame && model.GetOne<GameDetailsComponent>().InProgress;

            buttonText.text = localPlayerInProgressGame ? L.LT(ContinueGameKey) : L.LT(JoinGameKey);
            
            var gameDetails = model.GetOne<GameDetailsComponent>();
            GetComponent<Selectable>().interactable = !model.LocalPlayerInGame || gameDetails.InProgress || localPlayerHasInvitation;
        }

        public void Event_JoinGame()
        {
            var gameDetails = model.GetOne<GameDetailsComponent>();
            if (!verifyIAPPurchases(gameDetails)) return;
            
            // Order matters: an unstarted private game asks for a password before any invitation
            // check.
            if (gameDetails.Private && !gameDetails.InProgress) {
                enterPasswordPanel.Show();
            } else if (localPlayerHasInvitation) {
                var server = CoreApplication.Instance.ScalableServerManager.ServerConnection;
                // Switches to the game and then accepts the invitation, both sent straight to the
                // server.
                server.SendSwitchedToGameRequest(gameDetails.GameId);
                server.SendAnswerInvitationRequest(gameDetails.GameId, true);
            } else {
                byte[] userData = null;

                // The house choice is sent only for unstarted games with house selection;
                // otherwise userData stays null, and an empty password is passed either way.
                if (gameDetails.IsHouseSelectionEnabled && !gameDetails.InProgress) {
                    var selection = Finder.FindOrThrow<OnlineHouseSelection>().SelectedHouse;
                    userData = selection.AsUserData();
                }

                Finder.FindOrThrow<LobbyGameList>().JoinGame(gameDetails.GameId, "", userData);
            }
        }

        /// <summary>
        /// Returns false and turns on the purchase animation for the first missing expansion,
        /// checking DanceWithDragonsEnabled before FeastForCrowsEnabled, so only one expansion is
        /// flagged per call.
        /// </summary>
        bool verifyIAPPurchases(GameDetailsComponent gameDetailsComponent)
        {
            var ownsProduct = true;
            if (gameDetailsComponent.DanceWithDragonsEnabled && !IronProducts.OwnsDanceWithDragons())
            {
                productAnimator.SetBool(On, true);
                productAnimator.SetBool(ADWD, true);
                ownsProduct = false;
            }
            else if (gameDetailsComponent.FeastForCrowsEnabled && !IronProducts.OwnsFeastForCrows())
            {
                productAnimator.SetBool(On, true);
                productAnimator.SetBool(AFFC, true);
                ownsProduct = false;
            }

            return ownsProduct;
        }
    }
}
