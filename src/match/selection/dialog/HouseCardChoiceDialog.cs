/*
 * Shows a fan of revealed cards and, during the strength-select step of combat, brings up a
 * drag-card gesture hint once a delay has passed. populateDialog restarts the delay and looks up
 * the playmat's combat info and the gesture hint manager. The update override then polls
 * checkNudge every frame. Collapse records whether the hint was up and clears all hints. Expand
 * reads that record to bring the hint back at once, or else restarts the full delay.
 */
using Canis.attributes;
using Canis.components.collision;
using Canis.utils.ids;
using Canis.utils.spacing;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection.dialogs;
using iron.match.input;
using iron.match.renderers.cards;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match.data;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class HouseCardChoiceDialog : CardChoiceDialog
    {
        /// <summary>
        /// Laid out as a fan right after the base class fills the card slots.
        /// </summary>
        [SerializeField] FanViewRenderer fanView;

        /// <summary>
        /// Delay in seconds from filling or reopening the dialog until the hint may first appear.
        /// </summary>
        [SerializeField] float nudgeAnimationTimer = 8f;

        /// <summary>
        /// Time.time at which the hint becomes due; float.MaxValue keeps checkNudge quiet until
        /// populateDialog sets a real time.
        /// </summary>
        float nudgeAnimationTime = float.MaxValue;
        /// <summary>
        /// Written by Collapse and consumed by Expand, which resets it to false.
        /// </summary>
        bool wasNudged;
        /// <summary>
        /// True once this dialog has shown the hint, so checkNudge does not show it again until a
        /// reset.
        /// </summary>
        bool nudged;

        GestureHintManager gestureHintManager;

        IAttribute<CombatInfo> combatInfo;

        protected override void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
        {
            base.populateDialog(revealEntityListTargetInformationNode);
            fanView.FanChildren();
            
            nudgeAnimationTime = Time.time + nudgeAnimationTimer;
            nudged = false;
            wasNudged = false;

            // If no match is found, combatInfo keeps its previous value, which is null on the
            // first fill, and checkNudge then does nothing.
            if (Finder.TryFind(out IronBaseMatch baseMatch))
            {
                combatInfo = baseMatch.MatchData.AnimationEntities.Playmat
                    .GetAttribute<CombatInfo>(IronAttributes.CombatInfo);
            }
            
            // Throws when absent; onHide calls Clear on it with no null check.
            gestureHintManager = Finder.FindOrThrow<GestureHintManager>();
        }

        /// <summary>
        /// Assumes every card in the slots carries a DraggableCard component.
        /// </summary>
        public void SetCardsSelectable(bool value)
        {
            foreach (var card in cards)
            {
                card.GetComponent<DraggableCard>().IsSelectable = value;
            }
        }

        protected override void update()
        {
            checkNudge();
        }

        private void checkNudge()
        {
            if (combatInfo?.Value == null)
            {
                return;
            }
            
            // Example: with the default delay of 8 and a fill at Time.time 100, the hint is due
            // from 108 on, but only while the phase is strength select.
            if (combatInfo.Value.combatPhase == CombatPhases.CombatPhase2StrengthSelect && !nudged &&
                Time.time >= nudgeAnimationTime)
            {
                // If the drag gesture is already up, nudged stays false and the check repeats on
                // the next frame.
                if (gestureHintManager != null && !gestureHintManager.IsShowingSelectionGesture(GestureKey.DragCard))
                {
                    gestureHintManager.ShowGesture(GestureKey.DragCard);
                    nudged = true;
                }
            }
        }

        public override void Collapse()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }

            // The && binds before the ||, so this is true when the gesture shows right now or when
            // this dialog showed it.
            wasNudged = gestureHintManager != null && gestureHintManager.IsShowingSelectionGesture(GestureKey.DragCard) || nudged;
            nudged = false;
            if (gestureHintManager != null)
            {
                gestureHintManager.ClearAll();
            }
        }

        public override void Expand()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
            
            // A hint that was up at collapse is due again at once; otherwise the full delay starts
            // over.
            if (wasNudged)
            {
                nudgeAnimationTime = Time.time;
            }
            else
            {
                nudgeAnimationTime = Time.time + nudgeAnimationTimer;
            }
            nudged = false;
            wasNudged = false;
            
            // Checks immediately so a restored hint appears on this frame rather than waiting for
            // update.
            checkNudge();
        }

        protected override void onHide()
        {
            base.onHide();
            gestureHintManager.Clear();
        }
    }
}
