/*
 * Shows the current selection prompt and a button that cycles the camera through entities the
 * player can still act on. Update polls the SelectionProvider. When the offer changes, it rebuilds
 * actionEntities, sorts them by camera distance and may auto-pan to the nearest. When the choice
 * changes, it sets the prompt text and the confirm and cancel buttons, with special texts for a
 * few choice kinds. PanToNextAction steps a wrapping index through actionEntities.
 * Event_PanToNextAction pans, then either cancels the offer or, for AssignOrders, selects the
 * panned entity. SetClickToContinue and SetWinner overwrite the same text from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.audio.events;
using iron.camera;
using iron.match.animation;
using iron.match.commands;
using iron.match.components;
using iron.match.entities;
using iron.match.selection;
using iron.match.selection.nodes;
using IronCanis;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Preferences;
using static Canis.utils.localization.L;

namespace iron.match.ui
{
    public class RemainingActions : MonoBehaviour
    {
        [SerializeField]
        private Button remainingActionsButton;
        
        [SerializeField]
        private ConfirmSelectionButton confirmSelection;
        
        [SerializeField]
        private Button cancelButton;
        
        [SerializeField]
        private TMP_Text remainingActionText;
        
        [SerializeField]
        private TMP_Text remainingActionCount;

        public bool HasRemainingActions
        {
            get
            {
                // True whenever the prompt text is non-empty, whatever its content.
                return !string.IsNullOrEmpty(remainingActionText.text) && remainingActionText.text != "";
            }
        }

        private IronBaseMatch ironMatch;
        private AreaEntities areaEntities;
        private SelectionProvider selectionProvider;
        private CameraControlProvider cameraControlProvider;

        private ISelectionRoot cachedOffer;
        private ISelectionNode cachedChoice;
        /// <summary>
        /// Version of the playmat Phase attribute last seen; a change re-arms firstAssignOrders, so
        /// the next AssignOrders offer auto-pans once.
        /// </summary>
        private ulong cachedPhaseAttributeVersion;
        /// <summary>
        /// Set in Start and on each phase change, cleared after an auto-pan, so a move-selection
        /// AssignOrders offer auto-pans only once per phase.
        /// </summary>
        private bool firstAssignOrders;

        private List<EntityComponent> actionEntities;
        /// <summary>
        /// Position in actionEntities for the next pan; it wraps to 0 at the end and resets on each
        /// new offer.
        /// </summary>
        private int nextAutoSelectIndex;
        
        private IronSelectionFilter selectionFilter;
        
        private CombatPresentation combatPres;

        private void Awake()
        {
            actionEntities = new List<EntityComponent>();
        }

        private void Start()
        {
            firstAssignOrders = true;

            // Update uses ironMatch, areaEntities and selectionProvider without null checks, so
            // they must exist even though they are looked up with TryFind.
            Finder.TryFind(out ironMatch);
            Finder.TryFind(out areaEntities);
            Finder.TryFind(out selectionProvider);
            Finder.FindOrThrow(ref combatPres);
            cameraControlProvider = Finder.FindOrThrow<CameraControlProvider>();

            selectionFilter = solnerex.core.Finder.FindOrThrow<IronSelectionFilter>();

            // Starting empty keeps HasRemainingActions false until a prompt arrives.
            remainingActionText.text = string.Empty;
        }

        private void Update()
        {
            // This is a reference comparison: only a new offer object triggers the rebuild, not
            // changes inside the same offer.
            if (cachedOffer != selectionProvider.CurrentOffer)
            {
                cachedOffer = selectionProvider.CurrentOffer;

                nextAutoSelectIndex = 0;
                actionEntities.Clear();

                if (cachedOffer != null)
                {
                    var phaseAttribute = ironMatch.MatchData.AnimationEntities.Playmat
                        .GetAttribute(IronAttributes.Phase);

                    if (cachedPhaseAttributeVersion != phaseAttribute.Version)
                    {
                        cachedPhaseAttributeVersion = phaseAttribute.Version;
                        firstAssignOrders = true;
                    }

                    // With IgnoreFirst set, entities are gathered from the node the offer would
                    // advance to instead of from the root.
                    if (cachedOffer is SelectionWithTargetsRequiredNode node && node.IgnoreFirst)
                    {
                        actionEntities.AddRange(SelectionUtil.GetActionEntities(cachedOffer.NodeToAdvanceTo()));
                    }
                    else
                    {
                        actionEntities.AddRange(SelectionUtil.GetActionEntities(cachedOffer));
                    }
                    
                }

                remainingActionCount.text = actionEntities.Count > 0 ? actionEntities.Count.ToString() : "";
                // While the selection filter has pannable filters, the button stays hidden and no
                // auto-pan happens, even when entities exist.
                if (actionEntities.Count > 0 && !this.selectionFilter.HasPannableFilters)
                {
                    // Puts the entity nearest the current camera position first, so the first pan
                    // goes there.
                    actionEntities.Sort(sortActionEntities);

                    remainingActionsButton.gameObject.SetActive(true);
                    // Offers whose current node is not a move selection always auto-pan. Move
                    // selections auto-pan only for AssignOrders, once per phase. Example: two
                    // AssignOrders offers in one phase, both at a move node, pan only on the
                    // first. cachedOffer is non-null here because entities exist.
                    if (!(cachedOffer.Current is MoveSelectionRequiredNode) ||
                        (cachedOffer.Kind == "AssignOrders" && firstAssignOrders))
                    {
                        firstAssignOrders = false;

                        // to auto-pan we need the initial entities
                        PanToNextAction();
                    }
                }
                else
                {
                    remainingActionsButton.gameObject.SetActive(false);
                }
            }

            // During combat, the button's visibility follows CombatActiveOutOfFocus every frame,
            // overriding what the offer logic set.
            if (combatPres.combatActive)
            {
                this.remainingActionsButton.gameObject.SetActive(combatPres.CombatActiveOutOfFocus);
            }

            var gameOver = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.GameOver);
            // At game over the prompt is cleared every frame and choice handling is skipped, so
            // cachedChoice is not updated meanwhile.
            if (gameOver.Value.HasValue && gameOver.Value.Value)
            {
                remainingActionText.text = string.Empty;
                return;
            }

            // The choice-specific setup runs once per new choice object.
            if (cachedChoice != selectionProvider.CurrentChoice)
            {
                cachedChoice = selectionProvider.CurrentChoice;

                if (cachedChoice is EntityListTargetInformationNode v)
                {
                    // A RaidChoice with no valid targets gets an explanatory text, no confirm call
                    // to action and a hidden cancel button.
                    if (v.Kind == "RaidChoice" && !v.ValidTargets().Any())
                    {
                        remainingActionText.text = L.LT("IronCanis.match.actions.ActionPhase.NoRaidChoice");
                        
                        confirmSelection.CallToAction(false);
                        cancelButton.gameObject.SetActive(false);
                        
                        return;
                    }
  
                    if (v.Kind == "CannotMusterChoice")
                    {
                        var textVars = v.Prompt?.TextVars?.varMap;
                        // The location comes from the prompt's "[location]" text variable; it
                        // falls back to IronNodeIndex.ERROR when that is absent.
                        object location = textVars != null && textVars.TryGetValue("[location]", out object rawLocation) ?
                            rawLocation :
                            IronNodeIndex.ERROR;
                        
                        remainingActionText.text = L.LT("IronCanis.match.actions.no.musterLocation", location);
                        
                        confirmSelection.CallToAction(false);
                        cancelButton.gameObject.SetActive(false);
                        
                        return;
                    }

                    if (v.Kind == "DestroyUnits")
                    {
                        // The text includes the minimum count to select; unlike the two cases
                        // above, the cancel button is left as it was.
                        var requiredToChoose = v.TargetInformation.MinimumToSelect;
                        var prompt = L.LT("IronCanis.match.actions.DestroyUnits.ChooseUnits.Numbered", requiredToChoose);
                        remainingActionText.text = prompt; 
                        confirmSelection.CallToAction(false);
                        return;
                    }
                }

                // General path: a null prompt leaves the text empty and keeps any current confirm
                // call to action.
                string text = this.selectionProvider.CurrentChoice?.Prompt?.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    // Always reset the confirm call to action, if the prompt is not null. Otherwise we may
                    // show confirm as the call to action after the user took all actions available.
                    confirmSelection.CallToAction(false);
                }

                this.remainingActionText.text = text ?? string.Empty;

                var n = cachedChoice as MoveSelectionRequiredNode;
                var mayCancel = n != null && n.MayCancel;
                // In tutorial matches the cancel button's visibility is not changed here.
                if (!ironMatch.Match.IsTutorial)
                {
                    this.cancelButton.gameObject.SetActive(mayCancel);
                }

                // A cancellable choice hides the remaining-actions button, which comes back only
                // when the offer changes.
                if (mayCancel && this.remainingActionsButton.gameObject.activeSelf)
                {
                    this.remainingActionsButton.gameObject.SetActive(false);
                }
            }
        }

        public void SetClickToContinue(bool waitingForClick)
        {
            // The mobile wording is used on a mobile device or when the interface preference is
            // set to mobile.
            var mobilePreferenceMode = CoreApplication.Instance.Preferences.InterfaceDisplayMode == DisplayMode.mobile;
            var localization = Application.isMobilePlatform || mobilePreferenceMode
                ? "click.continue.mobile"
                : "click.continue";
            
            this.remainingActionText.text =
                waitingForClick
                    ? LT(localization)
                    : string.Empty;

            // Waiting turns on the confirm call to action; otherwise the call to action is
            // stopped.
            if (waitingForClick)
                this.confirmSelection.CallToAction(true);
            else
                this.confirmSelection.StopCallToAction();
        }

        public void SetWinner(string winnerText)
        {
            this.remainingActionText.text = winnerText;
        }

        /// <summary>
        /// Entities with an area index sort before those without, and two with an index compare by
        /// squared distance to the camera. Two without an index are equal. Example: if left has no
        /// index and right has one, the result is 1, so left goes after right.
        /// </summary>
        private int sortActionEntities(EntityComponent left, EntityComponent right)
        {
            var leftAreaIndex = SelectionUtil.GetEntityAreaNodeIndex(left);
            var rightAreaIndex = SelectionUtil.GetEntityAreaNodeIndex(right);

            if(leftAreaIndex.HasValue != rightAreaIndex.HasValue)
            {
                if(!leftAreaIndex.HasValue)
                    return 1;
                else
                    return -1;
            }
            else if(leftAreaIndex.HasValue && rightAreaIndex.HasValue)
            {
                var leftTransform = areaEntities.GetAreaTransform(leftAreaIndex.Value);
                var rightTransform = areaEntities.GetAreaTransform(rightAreaIndex.Value);

                // Squared distance is enough for ordering and avoids a square root.
                var distanceToLeft  = (cameraControlProvider.CurrentPosition - leftTransform.position)
                    .sqrMagnitude;
                var distanceToRight = (cameraControlProvider.CurrentPosition - rightTransform.position)
                    .sqrMagnitude;

                return distanceToLeft.CompareTo(distanceToRight);
            }
            else
                return 0;
        }

        public void Event_PanToNextAction()
        {
            // Pans with force set and gets back the panned entity's ID, or Empty if nothing was
            // panned.
            var entityID = PanToNextAction(true);

            cameraControlProvider.AutoPan = true;

            // Without a current choice, this line and the checks below would fail, so this handler
            // expects one to be active.
            bool isAssignOrders = this.selectionProvider.CurrentChoice.Kind == "AssignOrders";

            // If the current selection may be canceled the current choice is the root node, we should never select the root node.
            // Other than that we should allow the player to select the first destination
            // if it's impossible to reach, as a way to see why it's unavailable
            if (selectionProvider.CurrentChoice.MayCancel
                && (selectionProvider.CurrentChoice != this.selectionProvider.CurrentOffer // Is not the root node
                    || (selectionProvider.CurrentChoice is CustomChoiceRequiredNode &&
                    this.selectionProvider.CurrentChoice.Kind == "Muster")))
            {
				// True only when the choice is a direct child of the offer and the offer
				// implements IIgnoreFirst with it set. Then the cancel is skipped and control
				// falls through to the AssignOrders selection.
				var ignoreFirst = selectionProvider.CurrentChoice.Parent == this.selectionProvider.CurrentOffer &&
                    this.selectionProvider.CurrentOffer is IIgnoreFirst ii &&
                    ii.IgnoreFirst;
                
                if (!ignoreFirst)
                {
                    if (isAssignOrders && entityID != EntityID.Empty)
                    {
                        // For AssignOrders, the panned entity goes to
                        // SelectionMessageCommand.CacheSelection before the offer is cancelled.
                        SelectionMessageCommand.CacheSelection(new List<EntityID>() { entityID });
                    }
                    // After cancelling, the method returns, so nothing is selected directly in
                    // this path.
                    this.selectionProvider.CurrentOffer.Cancel();

                    return;
                }
            }

            if (isAssignOrders && entityID != EntityID.Empty)
            {
                // An AssignOrders choice must implement ISelectEntities here, since the result is
                // used without a null check.
                var selectEntities = selectionProvider.CurrentChoice as ISelectEntities;

                selectEntities.Select(entityID);

                // The root is advanced only when the selection allows it.
                if (selectEntities.MayAdvance)
                {
                    selectEntities.Root.Advance();
                }
            }
        }

        public EntityID PanToNextAction(bool force = false)
        {
            // cycle pans through the currently selectable things (e.g. ships that can move or regions that can be defended)
            if (actionEntities.Count > 0)
            {
                // Example with three entities: successive calls pan to indexes 0, 1, 2, 0, and so
                // on.
                if (this.nextAutoSelectIndex >= this.actionEntities.Count)
                {
                    this.nextAutoSelectIndex = 0;
                }

                // The index advances even for an entity without an area. That call returns Empty
                // and the next call moves on; sorting puts such entities last.
                var entity = this.actionEntities[nextAutoSelectIndex++];

                var ironType = entity.GetAttribute<IronTypes?>(IronAttributes.IronType).Value;
                var areaIndex = SelectionUtil.GetEntityAreaNodeIndex(entity);

                Transform focusableObject = null;
                if (areaIndex.HasValue)
                {
                    // Knights, and ports whose parent is a knight, are focused through the port
                    // transform; everything else uses the area transform.
                    if (ironType == IronTypes.Knight || 
                        (ironType == IronTypes.Port &&
                        entity.Parent.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.Knight))
                    {
                        focusableObject = areaEntities.GetPortTransform(areaIndex.Value);
                        cameraControlProvider.PanToLocation(focusableObject.position, force);
                        areaEntities.FocusPort(areaIndex.Value);
                    }
                    else
                    {
                        focusableObject = areaEntities.GetAreaTransform(areaIndex.Value);
                        cameraControlProvider.PanToLocation(focusableObject.position, force);
                        areaEntities.FocusArea(areaIndex.Value);
                    }

                    return entity.EntityID;
                }
            }
            else if(combatPres.CombatActiveOutOfFocus)
            {
                // With no action entities, an out-of-focus combat pans to the combat area, and the
                // method still returns Empty.
                this.cameraControlProvider.PanToLocation(this.combatPres.combatAreaTransform.position, force);
            }

            return EntityID.Empty;
        }

        public void Event_CancelMoveSelection()
        {
            // Does nothing unless the current choice is a move selection; the Advance calls run
            // only if MayAdvance holds after the cancel entity is selected.
            if (selectionProvider.CurrentChoice is MoveSelectionRequiredNode node)
            {
                node.SelectCancelEntity();
                if (node.MayAdvance)
                {
                    // Advance to the selection with the previous targets
                    node.Root.Advance();
                    // Advance to the selection with the targets from the beginning of the selection
                    node.Root.Advance();
                }
            }
        }
    }
}
