/*
 * Sets up a two-step support request. The player first picks a house on the player HUD, then a
 * region on the playmat. Both choices are sent together once the base flow finishes without being
 * cancelled.
 */
using System.Collections.Generic;

namespace iron.chat.buttons
{
    /// <summary>
    /// Provides mechanism to request support to another player.
    /// </summary>
    /// <seealso cref="AllianceActionHandler" />
    public class RequestSupportAction : AllianceActionHandler
    {
        protected override Queue<RequestSelectionPhase> getRequestSelectionPhases()
        {
            var requestSelectionPhases = new Queue<RequestSelectionPhase>(2);
            
            var playerPhase = new RequestSelectionPhase
            {
                SelectionStarted = startPlayerHUDIntercept,
                PromptText = "alliance.cta.selectPlayerSupport",
                IsSelectionComplete = hasSelectedPlayer,
                SelectionEnded = endPlayerHUDIntercept
            };

            var regionPhase = new RequestSelectionPhase
            {
                SelectionStarted = startPlaymatIntercept,
                PromptText = "alliance.cta.selectRegionSupport",
                IsSelectionComplete =  hasSelectedRegion,
                SelectionEnded = endPlaymatIntercept
            };

            // Enqueue order is phase order, so the region interceptor starts only after a player
            // is picked. If the player cancels during the player phase, the region phase still
            // starts and ends at once, and no request is sent.
            requestSelectionPhases.Enqueue(playerPhase);
            requestSelectionPhases.Enqueue(regionPhase);

            return requestSelectionPhases;
        }

        protected override void sendLogMessage()
        {
            AllianceMessenger.SendSupportRequest(playerId, regionId);
        }
    }
}
