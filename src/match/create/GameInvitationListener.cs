/*
 * Listens on the server connection for game invitations and turns each one into a dialog with
 * decline, decline-and-block and accept buttons. Accepting first checks that the player owns the
 * expansion the game needs. It then reads the chosen house from the prompt if house selection is
 * on, and sends switch-to-game and answer-invitation requests. Separately, an accepted invitation
 * answer triggers a status request, and the game report it returns starts the online match if the
 * game is in progress. The current prompt and its data component live in fields between display
 * and the button callbacks, and every answer path clears them.
 */
namespace iron.match.create
{
    using System.Collections.Generic;
    using canis.act;
    using com.daysofwonder;
    using solnerex.core;
    using solnerex.core.commands;
    using IronCanis.actors;
    using IronCanis.networking.protobuf;
    using IronCanis.serialization;
    using com.daysofwonder.@async;
    using UnityEngine;
    using AsmodeeNet.Foundation;
    using AsmodeeNet.Network.ScalableServer;
    using System.Linq;
    using Canis.actor.serialization;
    using iron.asmodee;
    using iron.client.prompt;
    using iron.client.prompt.commands;
    using iron.client.prompt.prompts;
    using iron.match.commands;
    using gamelib.match.commands;
    using solnerex.core.device;
    using IronCanis.networking;
    using Canis.utils.localization;
    using IronCanis.data;
    using iron.iap;
    using iron.util;

    public class GameInvitationListener : MonoBehaviour
    {
        /// <summary>
        /// Animator parameter hashes are computed once and used by verifyIAPPurchases to switch on
        /// the product animator state for a missing expansion.
        /// </summary>
        private static readonly int On = Animator.StringToHash("On");
        private static readonly int ADWD = Animator.StringToHash("ADWD");
        private static readonly int AFFC = Animator.StringToHash("AFFC");

        /// <summary>
        /// These hold the invite being answered. acceptGameInvitation reads both fields, and the
        /// accept button sets them back from its own prompt before calling it.
        /// </summary>
        private DisplayIronPrompt displayIronPrompt;
        private FriendMatchInviteDataComponent inviteDataComponent;

        [SerializeField]
        private Animator productAnimator;

        private void OnEnable()
        {
            // These subscriptions are paired with removal in OnDisable, so the handlers only fire
            // while this component is enabled.
            CoreApplication.Instance.ScalableServerManager.ServerConnection.InvitationAnsweredRequestReceived += onInvitationAnswered;
            CoreApplication.Instance.ScalableServerManager.ServerConnection.GameCreatedRequestReceived += onInvitationReceived;
        }

        private void OnDisable()
        {
            // The null-conditional checks let teardown run without throwing when the application,
            // server manager or connection is already gone.
            if (CoreApplication.Instance?.ScalableServerManager?.ServerConnection != null)
            {
                CoreApplication.Instance.ScalableServerManager.ServerConnection.GameCreatedRequestReceived -= onInvitationReceived;
                CoreApplication.Instance.ScalableServerManager.ServerConnection.InvitationAnsweredRequestReceived -= onInvitationAnswered;
            }
        }

        private void onInvitationReceived(GameCreatedRequest request, long packetId)
        {
            // Ignore invites from the server itself or that we make ourselves.
            if (request.InvitedBy != 0 && request.InvitedBy != request.LocalPlayerId)
            {
                // Copied into a local so the decline callback keeps this invite's game ID.
                long gameToDeclineId = request.Details.GameId;

                var declineButton = new iron.prompt.data.PromptButton("generic.decline", () => declineGameInvitation(gameToDeclineId));
                FriendMatchInviteDataComponent dataComponent = null;
                // The accept callback captures these two locals, which are assigned further down.
                // On accept it restores the fields from them, so accepting an older prompt uses
                // that prompt's data even if a later invite replaced the fields.
                DisplayIronPrompt shownPrompt = null;
                var acceptButton = new iron.prompt.data.PromptButton("generic.accept", () => { inviteDataComponent = dataComponent; displayIronPrompt = shownPrompt; acceptGameInvitation(request.Details); });
                // The first player in the game details is treated as the inviter, both for
                // blocking and for the title text.
                var declineAndBlockButton = new iron.prompt.data.PromptButton("generic.declineAndBlock", () => declineInvitationAndBlockPlayer(gameToDeclineId, request.Details.Players[0]));

                var titleText = L.LT("pvp.invite.request", new object[] { request.Details.Players[0].Name });

                var configuration = IronGameConfiguration.Parser.ParseFrom(request.Details.Configuration.Data);
                string[] promptComponents = null;

                // With house selection on, the prompt gets an extra HouseSelect component, and its
                // data lists the houses already taken by human players, AI players and the
                // request's user data.
                if (configuration.IsHouseSelectionEnabled)
                {
                    promptComponents = new string[] { "FriendMatchInvite", "HouseSelect" };

                    HashSet<FamilyHouses> unavailableHouses = FamilyHouseUtil.GetConsumedHousesForMatch(configuration.HumanPlayers, configuration.AiPlayers, request.Details.UserData);

                    dataComponent = new FriendMatchInviteDataComponent(request.Details.Configuration, unavailableHouses, titleText, declineButton, declineAndBlockButton, acceptButton);
                }
                else
                {
                    promptComponents = new string[] { "FriendMatchInvite" };

                    dataComponent = new FriendMatchInviteDataComponent(titleText, declineButton, declineAndBlockButton, acceptButton);
                }

                inviteDataComponent = dataComponent;
                displayIronPrompt = new DisplayIronPrompt(IronModalScope.Dialog, new GenericPrompt(new solnerex.core.data.composition.DataComposition(inviteDataComponent), promptComponents));
                shownPrompt = displayIronPrompt;

                CommandUtil.Execute(displayIronPrompt);
            }
        }

        private void onInvitationAnswered(InvitationAnsweredRequest invitationAnsweredRequest, long id)
        {
            // Only accepted answers continue. The status handler is subscribed before the request
            // is sent so the reply can't be missed.
            if (invitationAnsweredRequest.Accept)
            {
                CoreApplication.Instance.ScalableServerManager.ServerConnection.GameStatusReportRequestReceived += onGameInfoReceived;
                CoreApplication.Instance.ScalableServerManager.ServerConnection.SendWhatsNewPussycatRequest(invitationAnsweredRequest.GameId, true);
            }
        }

        private void onGameInfoReceived(GameStatusReportRequest gameStatusReportRequest, long id)
        {
            // Unsubscribing first makes this a one-shot handler for the report that was requested.
            CoreApplication.Instance.ScalableServerManager.ServerConnection.GameStatusReportRequestReceived -= onGameInfoReceived;

            var lobbyGameList = Finder.TryFind<LobbyGameList>();
            // Only the first report is examined, and an empty Reports list would throw here.
            var report = gameStatusReportRequest.Reports[0];
            // If the lobby list is open, do nothing.
            if (report.Status == GameStatus.InProgress && report.Invitation == null && lobbyGameList == null)
            {
                CommandUtil.Execute(new StartOnlineMatch(report.GameId, report.Players.ToList(), false, report.Configuration, report.UserData));
            }
        }

        private void acceptGameInvitation(GameDetails details)
        {
            // If the purchase check fails, the method returns without answering the invite, so the
            // prompt fields stay set.
            if(!verifyIAPPurchases(details))
            {
                return;
            }

            byte[] userData = null;

            if (inviteDataComponent.IsHouseSelectionEnabled)
            {
                // The chosen house is read from the OnlineHouseSelection inside the displayed
                // prompt. Without house selection, userData stays null.
                userData = displayIronPrompt.Prompter.GetComponentInChildren<OnlineHouseSelection>().SelectedHouse.AsUserData();;
            }

            // The switch-to-game request is sent before the acceptance answer.
            CoreApplication.Instance.ScalableServerManager.ServerConnection.SendSwitchedToGameRequest(details.GameId);
            CoreApplication.Instance.ScalableServerManager.ServerConnection.SendAnswerInvitationRequest(details.GameId, true, userData);
            resetPrompt();
        }

        private bool verifyIAPPurchases(GameDetails details)
        {
            var gameConfiguration = IronGameConfiguration.Parser.ParseFrom(details.Configuration.Data);
            var purchasesVerified = true;
            
            // Exact equality is used here: only a configuration whose ExpansionFlags equals that
            // single expansion value triggers the ownership check.
            if (gameConfiguration.ExpansionFlags == IronGameConfiguration.Types.Expansions.DanceWithDragons && !IronProducts.OwnsDanceWithDragons())
            {
                // Sets On together with the expansion's own parameter; nothing in this class sets
                // them back to false.
                productAnimator.SetBool(On, true);
                productAnimator.SetBool(ADWD, true);
                purchasesVerified = false;
            }
            else if (gameConfiguration.ExpansionFlags == IronGameConfiguration.Types.Expansions.FeastForCrows && !IronProducts.OwnsFeastForCrows())
            {
                productAnimator.SetBool(On, true);
                productAnimator.SetBool(AFFC, true);
                purchasesVerified = false;
            }

            return purchasesVerified;
        }

        private void declineGameInvitation(long gameId)
        {
            CoreApplication.Instance.ScalableServerManager.ServerConnection.SendAnswerInvitationRequest(gameId, false);
            resetPrompt();
        }

        private void declineInvitationAndBlockPlayer(long gameId, Player ignorePlayer)
        {
            // Sends the decline and then adds the inviter to the ignore list with an empty
            // callback; resetPrompt runs a second time here, which has no effect.
            declineGameInvitation(gameId);
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.AddIgnore((code) =>
            {
            }, ignorePlayer.WWWId);
            resetPrompt();
        }

        private void resetPrompt()
        {
            displayIronPrompt = null;
            inviteDataComponent = null;
        }
    }
}
