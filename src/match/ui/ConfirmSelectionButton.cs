/*
 * Each frame, reads the current choice from the SelectionProvider. From it, decides whether the
 * confirm button object is active and sets the animator's visible and your-turn flags. It also
 * updates the label from the playmat's phase attribute, using localized phase strings. Confirming
 * advances the current offer when the choice allows it, and otherwise cancels it; either action
 * runs only after the ClientSelectionValidator accepts the choice. CallToAction sets the CTA flag
 * and, with bump, sets it again every callToActionBumpDelay seconds until StopCallToAction. Update
 * relies on Start having found selectionProvider and phaseAttribute.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using cutscenes;
using solnerex.core;
using Canis.attributes;
using IronCanis.data.attributes;
using iron.match.selection;
using iron.match.selection.nodes;
using Canis.utils.localization;

namespace iron.match.ui
{
    public class ConfirmSelectionButton : MonoBehaviour
    {
        [SerializeField] GameObject button;
        [SerializeField] TMP_Text tmpText;

        /// <summary>
        /// Indexed by the phase value. Start replaces each entry with its localized text.
        /// </summary>
        [SerializeField] string[] phaseValues;

        [SerializeField] Animator anim;
        readonly int VISIBLE_HASH = Animator.StringToHash("Visible");
        readonly int CALL_TO_ACTION_HASH = Animator.StringToHash("CTA");
        readonly int YOUR_TURN_HASH = Animator.StringToHash("YourAction");
        
        [SerializeField] RemainingActions remainingActions;
        float callToActionBumpDelay = 6;
        /// <summary>
        /// Choice kinds whose reveal node still shows the button even when it has valid targets.
        /// </summary>
        readonly string[] revealNodeOverrides = { "PatchfaceDiscard", "AFFCInitialSelection", 
            "ChooseObjectiveToScore", "ShiftingAmbitions", "NewInformation", "ADWDMelisandreChoice" };
        /// <summary>
        /// Choice kinds that never show the button.
        /// </summary>
        readonly string[] hideConfirmButtonSelections = { "MusterAll", "ReconcileAtLocation",
            "WildlingsWonTieBreaker", "NightsWatchWonTieBreaker" };
        /// <summary>
        /// Choice kinds that make the panel visible even while a cutscene is showing.
        /// </summary>
        readonly string[] forceShowConfirmButtonSelections = { "AFFCInitialSelection" };

        public bool Showing => anim.GetBool(VISIBLE_HASH);

        SelectionProvider selectionProvider;
        IAttribute<int?> phaseAttribute;
        int cachedPhase;
        CutSceneManager cutsceneManager;

        float callToActionBumpTime;
        bool callToActionBumpActive;

        void Start()
        {
            // Starting at -1 makes the first non-null phase differ from the cached value, so the
            // label is always set once.
            cachedPhase = -1;

            IronBaseMatch match;
            if (Finder.TryFind(out match))
            {
                phaseAttribute = match.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.Phase);
            }

            Finder.TryFind(out selectionProvider);

            for (var i=0; i<phaseValues.Length; ++i)
            {
                phaseValues[i] = L.LT(phaseValues[i]);
            }

            cutsceneManager = Finder.TryFind<CutSceneManager>();
        }

        void Update()
        {
            var currentChoice = selectionProvider.CurrentChoice;
            var revealNode = currentChoice as RevealEntityListTargetInformationNode;
            // The button is active only when all of these hold: a choice exists, it is not a
            // custom or int choice, any reveal node has no valid targets or is an override kind,
            // it may advance or cancel, and its kind is not in the hidden list.
            var isSelectionAvailable = currentChoice != null
                && !(currentChoice is CustomChoiceRequiredNode)
                && !(currentChoice is IntChoiceRequiredNode)
                && (revealNode == null || !revealNode.ValidTargets().Any()
                    || revealNodeOverrides.Contains(currentChoice.Kind))
                && (currentChoice.MayAdvance || currentChoice.MayCancel)
                && !hideConfirmButtonSelections.Contains(currentChoice.Kind);
            if (button.activeSelf != isSelectionAvailable) button.gameObject.SetActive(isSelectionAvailable);
            anim.SetBool(YOUR_TURN_HASH, currentChoice != null);

            // While the phase is null this comparison is true every frame, but nothing changes
            // until a value arrives.
            if (cachedPhase != phaseAttribute.Value)
            {
                if (phaseAttribute.Value != null) {
                    cachedPhase = phaseAttribute.Value.Value;
                    tmpText.text = phaseValues[cachedPhase];
                }
            }

            var cutsceneShowing = cutsceneManager != null && cutsceneManager.CutscenesShowing > 0;
            // && binds tighter than ||, so a forced kind is shown regardless of cutscenes. Any
            // other case is shown only when no cutscene is playing and either the button is active
            // or actions remain.
            var selectionRequired = currentChoice != null
                && forceShowConfirmButtonSelections.Contains(currentChoice.Kind)
                || !cutsceneShowing && (button.activeSelf || remainingActions.HasRemainingActions);
            if (selectionRequired != anim.GetBool(VISIBLE_HASH)) {
                anim.SetBool(VISIBLE_HASH, selectionRequired);
            }

            // Bump mode re-sets the CTA flag each time the delay elapses and schedules the next
            // bump.
            if (callToActionBumpActive && Time.time > callToActionBumpTime)
            {
                callToActionBumpTime = Time.time + callToActionBumpDelay;
                anim.SetBool(CALL_TO_ACTION_HASH, true);
            }
        }

        public void Event_ConfirmSelection()
        {
            var selectionValidator = Finder.FindOrThrow<ClientSelectionValidator>();
            // Advance takes precedence when the choice allows both advance and cancel.
            if (selectionProvider.CurrentChoice.MayAdvance)
            {
                if (selectionValidator.ValidateSelection(selectionProvider.CurrentChoice))
                {
                    selectionProvider.CurrentOffer.Advance();
                }
            }
            else if (selectionProvider.CurrentChoice.MayCancel)
            {
                if (selectionValidator.ValidateSelection(selectionProvider.CurrentChoice))
                {
                    selectionProvider.CurrentOffer.Cancel();
                }
            }
        }

        public void CallToAction(bool bump = false)
        {
            // No call to action while a cutscene plays; the earlier bump state is left as it was.
            if (cutsceneManager != null && cutsceneManager.CutscenesShowing > 0)
            {
                return;
            }

            anim.SetBool(CALL_TO_ACTION_HASH, true);

            callToActionBumpActive = bump;
            if (callToActionBumpActive)
            {
                callToActionBumpTime = Time.time + callToActionBumpDelay;
            }
        }

        public void StopCallToAction()
        {
            callToActionBumpActive = false;
        }
    }
}
