/*
 * Sets up a one-phase threat warning. Both the HUD and playmat interceptors run at the same time,
 * so the player may pick either a house or a region, and the first choice that lands decides which
 * warning is sent.
 */
using System.Collections.Generic;
using Canis.utils.ids;

namespace iron.chat.buttons
{
    /// <summary>
    /// Provides mechanism to warn another player of a threat.
    /// </summary>
    /// <seealso cref="AllianceActionHandler" />
    public class WarnOfThreatAction : AllianceActionHandler
    {
        /// <summary>
        /// Unlike the base default, vassal houses stay selectable as warning targets.
        /// </summary>
        protected override bool canSendToVassals => true;

        private void selectionStarted()
        {
            startPlaymatIntercept();
            startPlayerHUDIntercept();
        }

        private bool isSelectionComplete()
        {
            // This short-circuits: once a player is chosen, hasSelectedRegion is not called, so
            // regionId stays empty.
            return hasSelectedPlayer() || hasSelectedRegion();
        }

        private void selectionEnded()
        {
            endPlaymatIntercept();
            endPlayerHUDIntercept();
        }

        protected override Queue<RequestSelectionPhase> getRequestSelectionPhases()
        {
            var selectionPhase = new RequestSelectionPhase
            {
                SelectionStarted = selectionStarted,
                PromptText = "alliance.cta.warn",
                IsSelectionComplete = isSelectionComplete,
                SelectionEnded = selectionEnded
            };
            
            var phases = new Queue<RequestSelectionPhase>(1);
            phases.Enqueue(selectionPhase);
            
            return phases;
        }

        protected override void sendLogMessage()
        {
            // A selected player takes precedence. If the picked playmat entity is not a port,
            // region or capital, regionId stays empty and neither warning is sent.
            if (playerId != AccountID.Empty)
            {
                AllianceMessenger.SendWarnOfThreatHouse(playerId);
            }
            else if (regionId != EntityID.Empty)
            {
                AllianceMessenger.SendWarnOfThreatRegion(regionId);
            }
        }
    }
}
