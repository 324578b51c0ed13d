/*
 * Drives the hint animator of a map area during selection, on top of the base class's per-frame
 * hinting. While the area is the current combat zone, would become one through a red-hinted move,
 * or is a raid target, the hinted, selected and highlighted animator parameters switch to combat
 * variants. Each frame it also mirrors the area's active and locked attributes, the
 * supply-restricted move hint, and a region-strength flag for castles and strongholds. It writes
 * to the animator only when an attribute version or a cached flag has changed. A hinting override
 * lets other code force the hinted state while keeping the previous value.
 */
using Canis.attributes;
using solnerex.core.match.selection;
using iron.camera;
using iron.match.animation;
using iron.match.selection.nodes;
using Networking.selection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.selection
{
    public class AreaSelectionEntity : SelectionEntity, IPointerUpHandler
    {
        readonly static int RegionLocked = Animator.StringToHash("RegionLocked");
        readonly static int SupplyLock = Animator.StringToHash("SupplyLock");
        readonly static int CombatHintedHash = Animator.StringToHash("CombatHinted");
        readonly static int CombatSelectedHash = Animator.StringToHash("CombatSelected");
        readonly static int CombatHighlightedHash = Animator.StringToHash("CombatHighlighted");
        readonly static int RegionStrengthOn = Animator.StringToHash("RegionStrengthON");

        /// <summary>
        /// Compared against the IsActive attribute's Version so the selected flag is written only
        /// on frames where that attribute has changed.
        /// </summary>
        ulong cachedAreaIsActiveVersion = 0;
        ReadOnlyAttribute areaIsActiveAttr;

        ulong cachedLockedAreaVersion = 0;
        ReadOnlyAttribute lockedAreaAttr;

        /// <summary>
        /// Set by SetHintingOverride; prevHinted holds the animator's hinted value read at the
        /// moment the override was switched on.
        /// </summary>
        bool overrideActive = false;
        bool prevHinted = false;

        private CameraControlProvider cameraControlProvider;

        private IAttribute<IronCanis.data.CombatInfo> combatInfoAttribute;
        private CombatPresentation combatPresentation;

        protected string entityIDString;

        /// <summary>
        /// These three properties choose the combat parameters whenever isInCombat or
        /// cachedIsRaidTarget holds, so the base class writes combat visuals without knowing about
        /// combat. For example, a raid target outside any combat zone gets CombatHinted instead of
        /// IsHinted. Reading them also runs the isInCombat getter.
        /// </summary>
        protected override int highlightedHash { get { return isInCombat || cachedIsRaidTarget ? CombatHighlightedHash : HighlightedHash; } }
        protected override int hintedHash { get { return isInCombat || cachedIsRaidTarget ? CombatHintedHash : IsHintedHash; } }
        protected override int selectedHash { get { return isInCombat || cachedIsRaidTarget ? CombatSelectedHash : SelectedHash; } }

        /// <summary>
        /// Both this field and combatInfoAttribute read the Playmat's CombatInfo attribute; this
        /// one is fetched in onEnable, the other in modelChanged.
        /// </summary>
        private IAttribute<IronCanis.data.CombatInfo> combatInfo;
        private bool cachedIsInCombat;
        ulong cachedCombatInfoVersion;
        bool cachedMoveRestrictedSupply;
        bool cachedIsRaidTarget;
        /// <summary>
        /// True when CombatInfo names this area as combatZone, or when willMoveTriggerCombat holds.
        /// When the result changes from true to false, it clears all three combat parameters,
        /// because the hash properties then point back at the normal ones and the combat flags
        /// would otherwise stay set.
        /// </summary>
        private bool isInCombat
        {
            get
            {
                var inCombat = combatInfo.Value != null && combatInfo.Value.combatZone == model.EntityID;
                if (!inCombat && willMoveTriggerCombat)
                {
                    inCombat = true;
                }
                if (cachedIsInCombat != inCombat)
                {
                    cachedIsInCombat = inCombat;
                    if (!cachedIsInCombat)
                    {
                        hintAnimator.SetBool(CombatHintedHash, false);
                        hintAnimator.SetBool(CombatSelectedHash, false);
                        hintAnimator.SetBool(CombatHighlightedHash, false);
                    }
                }
                return inCombat;
            }
        }

        /// <summary>
        /// True only when the current choice is an IronCombatTargetInformationNode whose
        /// VisualCombatTargets has an entry for this area with hintType "Red". A missing entry, or
        /// any other hint type, gives false.
        /// </summary>
        private bool willMoveTriggerCombat
        {
            get
            {
                if (currentChoice is IronCombatTargetInformationNode combatTargetInformation)
                {
                    var combatTargets = combatTargetInformation.VisualCombatTargets;
                    if (combatTargets.ContainsKey(model.EntityID))
                    {
                        return combatTargets[model.EntityID].hintType == "Red";
                    }
                }
                return false;
            }
        }

        protected override void onEnable()
        {
            base.onEnable();
            cameraControlProvider = solnerex.core.Finder.FindOrThrow<CameraControlProvider>();

            var match = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
            combatInfo = match.MatchData.AnimationEntities.Playmat.GetAttribute<IronCanis.data.CombatInfo>(IronCanis.data.attributes.IronAttributes.CombatInfo);
            combatPresentation = solnerex.core.Finder.FindOrThrow<CombatPresentation>();
        }

        protected override void modelChanged()
        {
            var match = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
            combatInfoAttribute = match.MatchData.AnimationEntities.Playmat.GetAttribute<IronCanis.data.CombatInfo>(IronCanis.data.attributes.IronAttributes.CombatInfo);

            // These are fetched before base.modelChanged because the base resets and may call
            // update, which reads areaIsActiveAttr, lockedAreaAttr and entityIDString.
            areaIsActiveAttr = model.GetAttribute(IronCanis.data.attributes.IronAttributes.IsActive);
            lockedAreaAttr = model.GetAttribute(IronCanis.data.attributes.IronAttributes.LockedArea);
            // Cached as a string because CustomChoiceRequiredNode.IsSelectable takes the ID in
            // that form.
            entityIDString = model.EntityID._ID.ToString();

            base.modelChanged();
        }

        protected override void update()
        {
            // The base runs first because it refreshes currentChoice, which willMoveTriggerCombat
            // and targetMapContainsTargetStrength read below.
            base.update();

            if (areaIsActiveAttr != null && cachedAreaIsActiveVersion != areaIsActiveAttr.Version)
            {
                // Written through selectedHash, so the value lands on CombatSelected if the area
                // counts as in combat at this moment.
                bool areaIsActive = model.GetAttribute(IronCanis.data.attributes.IronAttributes.IsActive).Value == true;
                hintAnimator.SetBool(selectedHash, areaIsActive);
                cachedAreaIsActiveVersion = areaIsActiveAttr.Version;
            }

            var ironType = model?.GetAttribute<IronCanis.data.IronTypes?>(IronCanis.data.attributes.IronAttributes.IronType).Value;
            // Only castles and strongholds use RegionStrengthOn; for other area types it is never
            // touched.
            if (ironType == IronCanis.data.IronTypes.Castle || ironType == IronCanis.data.IronTypes.Stronghold)
            {
                // The flag is on only while the local player's IsSelecting text is not empty and
                // either a red move into this area is proposed or the area is the combat zone
                // during combat preview. Otherwise it is cleared.
                if (hintAnimator != null && localPlayerEntity.GetAttribute(IronCanis.data.attributes.IronAttributes.IsSelecting).Value != Canis.utils.localization.LocalizableText.Empty)
                {
                    var previewingCombat = combatInfo.Value?.combatZone == model?.EntityID && combatPresentation.InCombatPreview;
                    hintAnimator.SetBool(RegionStrengthOn, willMoveTriggerCombat || previewingCombat);
                }
                else
                {
                    hintAnimator.SetBool(RegionStrengthOn, false);
                }
            }

            if (lockedAreaAttr != null && cachedLockedAreaVersion != lockedAreaAttr.Version)
            {
                bool areaIsLocked = model.GetAttribute(IronCanis.data.attributes.IronAttributes.LockedArea).Value == true;
                hintAnimator.SetBool(RegionLocked, areaIsLocked);

                cachedLockedAreaVersion = lockedAreaAttr.Version;
            }

            // These two checks run every frame but touch the animator only when their result
            // flips.
            var moveRestrictedWithSupply = targetMapContainsTargetStrength(TargetStrength.MOVE_RESTRICTED_WITH_SUPPLY);
            if (cachedMoveRestrictedSupply != moveRestrictedWithSupply)
            {
                cachedMoveRestrictedSupply = moveRestrictedWithSupply;
                hintAnimator.SetBool(SupplyLock, cachedMoveRestrictedSupply);
            }

            var raidTarget = targetMapContainsTargetStrength(TargetStrength.RAID_TARGET);
            if (cachedIsRaidTarget != raidTarget)
            {
                cachedIsRaidTarget = raidTarget;
                // Changes to which hinted element to use after is in raid target
                if (cachedIsRaidTarget)
                {
                    // Becoming a raid target clears the plain IsHinted because hintedHash now
                    // resolves to CombatHinted. Leaving clears CombatHighlighted because
                    // highlightedHash reverts to Highlighted.
                    hintAnimator.SetBool(IsHintedHash, false);
                }
                else
                {
                    hintAnimator.SetBool(CombatHighlightedHash, false);
                }
                hintAnimator.SetBool(CombatHintedHash, cachedIsRaidTarget);
            }
        }

        /// <summary>
        /// Called by the base update after normal hinting and before the animator writes. It acts
        /// only when nothing else hinted the area and the area is a castle or stronghold. Under a
        /// CustomChoiceRequiredNode, the source area is hinted and selected, and other areas are
        /// hinted when IsSelectable accepts their string ID. This overwrites the isSelected value
        /// the base computed. With no custom choice, being the combat zone hints and selects the
        /// area.
        /// </summary>
        protected override void additionalChecks()
        {
            if (!isHinted)
            {
                var ironType = model?.GetAttribute<IronCanis.data.IronTypes?>(IronCanis.data.attributes.IronAttributes.IronType).Value;
                if (ironType == IronCanis.data.IronTypes.Castle || ironType == IronCanis.data.IronTypes.Stronghold)
                {
                    if (selectionProvider.CurrentChoice is CustomChoiceRequiredNode customChoice)
                    {
                        isHinted = customChoice.SourceEntity == model.EntityID || customChoice.IsSelectable(entityIDString);
                        isSelected = customChoice.SourceEntity == model.EntityID;
                    }
                    else if (model.EntityID == combatInfoAttribute?.Value?.combatZone)
                    {
                        isHinted = true;
                        isSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Switching on saves the current hinted value and forces hinted to true. Switching off
        /// writes back the saved value. For example, with hinted false, turning it on gives
        /// prevHinted = false and hinted true, and turning it off gives false again.
        /// </summary>
        public void SetHintingOverride(bool active)
        { 
            overrideActive = active;
            if (overrideActive)
            {
                prevHinted = hintAnimator.GetBool(hintedHash);
            }

            hintAnimator.SetBool(hintedHash, overrideActive || prevHinted);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Ignored during a pinch zoom so a two-finger gesture does not highlight the areas it
            // passes over.
            if (cameraControlProvider.IsPinchZooming)
            {
                return;
            }
            base.OnPointerEnter(eventData);
            // Under the override the area is highlighted regardless of its hinted state; the base
            // highlights only when cachedIsHinted is set.
            if (overrideActive)
            {
                hintAnimator.SetBool(highlightedHash, true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // On devices that support touch, the highlight is also cleared when the pointer is
            // released, not only on pointer exit.
            if (Input.touchSupported)
            {
                hintAnimator.SetBool(highlightedHash, false);
            }
        }
        
        /// <summary>
        /// Lets the base hint this area even when it is not selectable, while a reveal node lists
        /// it among RevealedEntities.
        /// </summary>
        protected override bool childHintingEnabled()
        {
            if (currentChoice is RevealEntityListTargetInformationNode revealNode)
            {
                return revealNode.RevealedEntities.ContainsKey(model.EntityID);
            }
            return false;
        }

        /// <summary>
        /// Looks for the given strength key in the HintTargetMap of an
        /// EntityListTargetInformationNode and checks whether its entity list contains this area.
        /// Any other choice type, or a null map, gives false.
        /// </summary>
        private bool targetMapContainsTargetStrength(TargetStrength strength)
        {
            if (currentChoice is EntityListTargetInformationNode entityListNode)
            {
                var targetMap = entityListNode.TargetInformation.HintTargetMap;
                if (targetMap != null)
                {
                    foreach (var entry in targetMap)
                    {
                        if (entry.Key == strength)
                        {
                            foreach (var entity in entry.Value)
                            {
                                if (entity == model.EntityID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
