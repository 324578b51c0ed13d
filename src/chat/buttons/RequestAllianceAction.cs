/*
 * Sets up the base selection flow for one request: a single phase where the player picks a house
 * on the player HUD. The chosen account is then sent as an alliance request.
 */
using System.Collections.Generic;

namespace iron.chat.buttons
{
    /// <summary>
    /// Provides mechanism to request alliance to another player.
    /// </summary>
    /// <seealso cref="AllianceActionHandler" />
    public class RequestAllianceAction : AllianceActionHandler
    {
        protected override Queue<RequestSelectionPhase> getRequestSelectionPhases()
        {
            var requestSelectionPhases = new Queue<RequestSelectionPhase>(1);
            
            var playerPhase = new RequestSelectionPhase
            {
                SelectionStarted = startPlayerHUDIntercept,
                PromptText = "alliance.cta.selectPlayerAlliance",
                IsSelectionComplete = hasSelectedPlayer,
                SelectionEnded = endPlayerHUDIntercept
            };

            requestSelectionPhases.Enqueue(playerPhase);

            return requestSelectionPhases;
        }

        protected override void sendLogMessage()
        {
            // The HUD button callback sets playerId. The base class calls this only when no phase
            // was cancelled, and clears the id afterwards.
            AllianceMessenger.SendAllianceRequest(playerId);
        }
    }
}
