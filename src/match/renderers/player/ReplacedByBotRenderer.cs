/*
 * Shows a bot icon on a player's panel in online matches when the server has replaced that player.
 * Handlers subscribe in onEnable only when the match is online; offline, the component disables
 * itself. On each model change, a game-information request checks whether the player forfeited,
 * timed out or left. Replacement and presence messages then update the icon as they arrive.
 */
using System.Linq;
using Canis;
using Canis.attributes;
using Canis.utils.ids;
using com.daysofwonder.async;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data.attributes;
using IronCanis.match;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using BackgroundTask = System.Action<System.Action>;
using UnityEngine;

namespace iron.match.renderers.player
{
    public class ReplacedByBotRenderer : Subscriber<EntityComponent>
    {
        [SerializeField] private GameObject botIcon;

        /// <summary>
        /// Account id of the panel's player, stored as a long and cast to int for the server's
        /// player lists.
        /// </summary>
        private long playerId;
        private bool playerInactive = false;
        private IronBaseMatch ironMatch;
        private AsmodeeNet.Network.ScalableServer.ServerConnection serverConnection;
        
        protected override void onEnable()
        {
            base.onEnable();
            
            ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            if (ironMatch.IsOnline)
            {
                serverConnection = CoreApplication.Instance.ScalableServerManager.ServerConnection;
                serverConnection.PlayerReplacedRequestReceived += onPlayerReplacedRequestReceived;
                serverConnection.PlayerPresenceUpdateRequestReceived += onPlayerPresenceUpdateRequestReceived;
            }
            else
            {
                enabled = false;
            }
        }

        protected override void onDisable()
        {
            base.onDisable();
            if (serverConnection != null)
            {
                serverConnection.PlayerReplacedRequestReceived -= onPlayerReplacedRequestReceived;
                serverConnection.PlayerPresenceUpdateRequestReceived -= onPlayerPresenceUpdateRequestReceived;
            }
        }
        
        protected override void modelChanged()
        {
            base.modelChanged();
            // A null model, an AI player or a missing flag hides the icon and skips the request,
            // leaving playerId unchanged.
            if(model?.GetAttribute(TCAttributes.IsAIPlayer).Value ?? true) 
            {
                botIcon.SetActive(false);
                return;
            }
            playerId = (model?.OwningPlayerID)?._ID ?? 0;
            // The answer arrives later in handleGameInformation.
            CoreApplication.Instance.ScalableServerManager.GeneralWorkflow.GetGameInformation(
                handleGameInformation, ((TypedID)ironMatch.Match.GameID)._ID, false);
        }

        private void handleGameInformation(ErrorCode? errorCode, StatusReport statusReport)
        {
            // The error code isn't inspected, and a null report leaves the icon as it is.
            if (statusReport != null)
            {
                int id = (int)playerId;
                playerInactive = statusReport.Forfeiters.Contains(id) ||
                                 statusReport.TimedOutPlayers.Contains(id) ||
                                 statusReport.LeftPlayers.Contains(id);
                botIcon.SetActive(playerInactive);
            }
        }
        
        private void onPlayerReplacedRequestReceived(PlayerReplacedRequest request, long id)
        {
            if (request.PlayerId == playerId)
            {
                // The icon shows when the player becomes a robot, unless the status says the
                // player left. This handler doesn't check the game id.
                botIcon.SetActive(request.BecomeRobot && request.Status != PlayerTimeoutRequest.Types.PlayerStatus.StatusLeft);
            }
        }

        private void onPlayerPresenceUpdateRequestReceived(PlayerPresenceUpdateRequest request, long id)
        {
            // Only presence messages for this game that list the player as present change the
            // icon; a present player who isn't in the game gets the icon.
            if (ironMatch.GameID._ID == request.GameId && request.Present.Contains((int)playerId))
            {
                botIcon.SetActive(!request.InGame.Contains((int)playerId));
            }
        }
        
    }
}
