/*
 * Drives the on-screen combat panel for one battle at a time. Each public coroutine handles one
 * combat step: it sets Animator bool parameters, then yields frames until the Animator settles or
 * until a flag is flipped by one of the handlers subscribed to combatPresentationEvents. All steps
 * read the shared CombatInfo attribute on the playmat entity, and the strength labels are rebuilt
 * from board entities (units, orders, garrison, house cards, tides cards) through the strength
 * helpers near the end. HandleCombatStarted sets combatActive and creates the tides card
 * components that later steps and the casualty lists read, and CombatEnded clears that state. Each
 * frame, Update also hides or restores the panel depending on where the combat area sits on
 * screen, and tracks when combat info appears or disappears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.camera;
using iron.match.commands;
using iron.match.components;
using iron.match.entities;
using iron.match.renderers.combat;
using iron.match.renderers.unit;
using iron.match.selection;
using iron.match.selection.dialog;
using iron.util;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using TMPro;
using UnityEngine;
using Canis.attributes;

namespace iron.match.animation
{
    /// <summary>
    /// Start dereferences combatPresentationEvents without a check and Update dereferences
    /// selectionProvider and cameraController, so the serialized references and the found providers
    /// must exist before the first frame.
    /// </summary>
    public class CombatPresentation : MonoBehaviour
    {
        /// <summary>
        /// Animator parameter hashes, computed once per instance so each SetBool call passes an int
        /// instead of hashing a string. Each name must match a bool parameter in the combatAnimator
        /// controller. Most of these are only ever set to true in this class; only HIDE_UI_HASH,
        /// COMBAT_EXIT_HASH and COMBAT_TIEBREAKER_HASH are also written with false.
        /// </summary>
        private readonly int HIDE_UI_HASH = Animator.StringToHash("HideUI");
        private readonly int BATTLE_START_HASH = Animator.StringToHash("BattleStart");
        private readonly int INTRO_EXIT_HASH = Animator.StringToHash("IntroExit");
        private readonly int SUPPORT_LEFT_HASH = Animator.StringToHash("SupportL");
        private readonly int SUPPORT_RIGHT_HASH = Animator.StringToHash("SupportR");
        private readonly int HOUSE_CARD_INTRO = Animator.StringToHash("HouseCardIntro");
        private readonly int LEFT_VICTORY_HASH = Animator.StringToHash("LeftVictory");
        private readonly int RIGHT_VICTORY_HASH = Animator.StringToHash("RightVictory");
        private readonly int LEFT_VALYRIAN_STEEL = Animator.StringToHash("ValyrianSteelBladeL");
        private readonly int RIGHT_VALYRIAN_STEEL = Animator.StringToHash("ValyrianSteelBladeR");
        private readonly int COMBAT_EXIT_HASH = Animator.StringToHash("CombatExit");
        private readonly int COMBAT_TIEBREAKER_HASH = Animator.StringToHash("Tiebreaker");
        private readonly int LEFT_BUFF = Animator.StringToHash("BuffL");
        private readonly int RIGHT_BUFF = Animator.StringToHash("BuffR");
        private readonly int LEFT_ABILITY = Animator.StringToHash("AbilityL");
        private readonly int RIGHT_ABILITY = Animator.StringToHash("AbilityR");
        private readonly int LEFT_HOUSE_CARD_REVEAL = Animator.StringToHash("HouseCardRevealBuffL");
        private readonly int RIGHT_HOUSE_CARD_REVEAL = Animator.StringToHash("HouseCardRevealBuffR");
        private readonly int LEFT_HOUSE_CARD_ABILITY_BUFF = Animator.StringToHash("AbilityBuffL");
        private readonly int RIGHT_HOUSE_CARD_ABILITY_BUFF = Animator.StringToHash("AbilityBuffR");
        private readonly int LEFT_HOUSE_CARD_ABILITY_DEBUFF = Animator.StringToHash("AbilityDebuffL");
        private readonly int RIGHT_HOUSE_CARD_ABILITY_DEBUFF = Animator.StringToHash("AbilityDebuffR");
        private readonly int LEFT_ABILITY_SUPPORT_STEAL_DEBUFF = Animator.StringToHash("AbilityDebuffSupportStealL");
        private readonly int RIGHT_ABILITY_SUPPORT_STEAL_DEBUFF = Animator.StringToHash("AbilityDebuffSupportStealR");
        private readonly int LEFT_ABILITY_SUPPORT_DEBUFF = Animator.StringToHash("AbilityDebuffSupportL");
        private readonly int RIGHT_ABILITY_SUPPORT_DEBUFF = Animator.StringToHash("AbilityDebuffSupportR");
        private readonly int LEFT_TIDES_CARD_SWAP = Animator.StringToHash("ValyrianSteelBladeTOBL");
        private readonly int RIGHT_TIDES_CARD_SWAP = Animator.StringToHash("ValyrianSteelBladeTOBR");
        private readonly int NEUTRAL_VICTORY = Animator.StringToHash("NeutralVictory");
        private readonly int NEUTRAL_DEFEAT = Animator.StringToHash("NeutralDefeat");
        
        /// <summary>
        /// Bounds in seconds for the random pause after each unit's CombatStart in
        /// startCombatAnimations. With the defaults of 0.2 and 0.4, three units add between 0.6 and
        /// 1.2 seconds before HandleCombatStarted sets combatActive, because the pause also follows
        /// the last unit.
        /// </summary>
        [SerializeField]
        private float combatStaggerMinTime = 0.2f;
        [SerializeField]
        private float combatStaggerMaxTime = 0.4f;
        /// <summary>
        /// Its GameObject is switched on in HandleCombatInitiated and off in CombatEnded, and the
        /// Animating property polls every layer of it.
        /// </summary>
        [SerializeField]
        private Animator combatAnimator;
        /// <summary>
        /// Expanded by Update when the panel is restored and the local side still has a card to
        /// pick; collapsed by hideCombatUI.
        /// </summary>
        [SerializeField]
        private HouseCardChoiceDialog houseCards;
        /// <summary>
        /// Receive the attacking and defending player entities, but only when the panel GameObject
        /// was inactive at HandleCombatInitiated; for a neutral force combat the defending side
        /// gets the neutral force entity instead.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider attackingProvider;
        [SerializeField]
        private SubscriptionProvider defendingProvider;
        /// <summary>
        /// Hold the player entities from HandleCombatInitiated until HandleHouseCardsSelected swaps
        /// in the chosen house card entities.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider attackingCardProvider;
        [SerializeField]
        private SubscriptionProvider defendingCardProvider;
        /// <summary>
        /// Rebuilt for each incoming support with a cloned player entity plus that support's
        /// amount, so the arriving medallion shows who gave how much.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider attackingSupportProvider;
        [SerializeField]
        private SubscriptionProvider defendingSupportProvider;
        /// <summary>
        /// These labels must hold plain integers: setAttackerSupportSteal, setDefenderSupportSteal
        /// and both tides completion handlers read them back with int.Parse and then add to or
        /// compare against the number.
        /// </summary>
        [SerializeField]
        private TMP_Text attackerStrength;
        [SerializeField]
        private TMP_Text defenderStrength;
        /// <summary>
        /// Shows an unsigned adjustment amount: the absolute steal delta, the removed-support delta
        /// as given, or 1 for the sword.
        /// </summary>
        [SerializeField]
        private TMP_Text combatTotalAdjustment;
        [SerializeField]
        private CombatPresentationEvents combatPresentationEvents;
        /// <summary>
        /// Start with no Data; the first displayAttackerCasualtyList or displayDefenderCasualtyList
        /// call builds the data component, and later calls update that same component in place.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider attackerCasualtyProvider;
        [SerializeField]
        private SubscriptionProvider defenderCasualtyProvider;
        /// <summary>
        /// Given their CombatPlayerInfoDataComponent once in Start, then refreshed when cards or
        /// results arrive and reset in CombatEnded.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider breakdownDefender;
        [SerializeField]
        private SubscriptionProvider breakdownAttacker;
        /// <summary>
        /// Receive data only in tides matches, from HandleCombatStarted.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider attackerTidesCardProvider;
        [SerializeField]
        private SubscriptionProvider defenderTidesCardProvider;
        [SerializeField]
        private TMP_Text regionText;
        /// <summary>
        /// Update widens this rect toward the full screen as the camera zooms in, so a zoomed-in
        /// view keeps the panel visible over a larger area.
        /// </summary>
        [SerializeField]
        [Tooltip("A center aligned rect, where the x/y components are the half width/height")]
        private Vector2 combatVisibilityViewport = new Vector2(0.25f, 0.15f);

        /// <summary>
        /// Found in Start; if no match is found, combatInfo stays null and Update skips its version
        /// check.
        /// </summary>
        private IronBaseMatch ironMatch;
        /// <summary>
        /// Shared combat state on the playmat entity that every step reads through
        /// combatInfo.Value; Update compares its Version with cachedVersion to notice a new value.
        /// </summary>
        private IAttribute<CombatInfo> combatInfo;
        /// <summary>
        /// Value and version seen on the last change, used to detect the null to non-null
        /// transitions that drive InCombatPreview.
        /// </summary>
        private CombatInfo prevCombatInfo;
        private ulong cachedVersion;
        /// <summary>
        /// Set by the support-arrival events and consumed and cleared by HandleSupportReceived, one
        /// arrival per support entry.
        /// </summary>
        private bool incrementAttackerIndex;
        private bool incrementDefenderIndex;
        /// <summary>
        /// Set by the UpdateHouseCardStrength event, or forced on when the panel is hidden; only
        /// CombatEnded resets it, so it stays true for the rest of a combat.
        /// </summary>
        private bool showHouseCardStrength;
        /// <summary>
        /// Set after the house card reveal in tides matches and again before tides card
        /// replacement; cleared by the TidesCardsUnblock event or by the tides swap branch of
        /// HandleValyrianSteelBlade.
        /// </summary>
        private bool blockedByTides;
        /// <summary>
        /// Set by HandleValyrianSteelBlade before it starts a sword or swap animation, and cleared
        /// by the support increment events or the tides card replacement events;
        /// HandleCombatResolution also waits on it.
        /// </summary>
        private bool animationBlocked;
        /// <summary>
        /// Mirrors the HideUI animator bool, so the restore and hide paths in Update each run once
        /// per change instead of every frame.
        /// </summary>
        private bool presentationHidden;

        /// <summary>
        /// Kept after creation so later UpdateWith calls and the Reset in CombatEnded reach the
        /// same instances the providers display.
        /// </summary>
        private CombatCasualtyDataComponent attackerDataComponent;
        private CombatCasualtyDataComponent defenderDataComponent;
        /// <summary>
        /// Stay null outside tides matches; the strength and skull helpers use null-conditional
        /// access, but the sword and fortification helpers read .Card directly when includeTides is
        /// true.
        /// </summary>
        private TidesOfBattleCardComponent attackerTidesDataComponent;
        private TidesOfBattleCardComponent defenderTidesDataComponent;
        private EntityComponent playmat;
        /// <summary>
        /// Signed deltas from HandleStealSupport, added to the labels when the matching
        /// support-change event arrives; OnDisable clears them so stale values are not applied
        /// later.
        /// </summary>
        private int newAttackerSupportDelta;
        private int newDefenderSupportDelta;
        private CameraControlProvider cameraController;
        /// <summary>
        /// Every UnitAnimations started by startCombatAnimations, so endCombatAnimations can end
        /// exactly those.
        /// </summary>
        private List<UnitAnimations> animatingUnits;
        /// <summary>
        /// Selection kinds during which the panel is hidden whatever the camera position.
        /// </summary>
        private static List<string> combatSelectionKinds = new List<string> {"QueenOfThornsAbility", "DoranMartellAbility"};
        private SelectionProvider selectionProvider;
        
        /// <summary>
        /// True from the moment combat info appears until HandleCombatInitiated finishes its intro,
        /// or until the info becomes null again.
        /// </summary>
        public bool InCombatPreview { get; private set; }
        public Transform combatAreaTransform { get; private set; }
        public bool combatActive { get; private set; }
        
        /// <summary>
        /// True when the local player's CommandsVassals list exists and contains either combatant.
        /// A null list fails the property pattern and gives false.
        /// </summary>
        private bool hasVassalInCombat =>
            ((EntityComponent)ironMatch.GetLocalPlayerEntity()).GetAttribute<List<AccountID>>(IronAttributes.CommandsVassals).Value is {} vassals &&
            (vassals.Contains(combatInfo.Value.Attacker) || vassals.Contains(combatInfo.Value.Defender));

        /// <summary>
        /// True while a combat is shown but the panel is hidden because of camera position or an
        /// active selection.
        /// </summary>
        public bool CombatActiveOutOfFocus => combatActive && combatAreaTransform != null && presentationHidden;

        /// <summary>
        /// True while any layer's current state has normalizedTime below 1, meaning it has not
        /// finished its first pass. Coroutines poll this to wait out the animations they trigger; a
        /// looping state counts as animating only during its first cycle.
        /// </summary>
        public bool Animating
        {
            get
            {
                for (var layer = 0; layer < combatAnimator.layerCount; layer++)
                {
                    if (combatAnimator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Null while no match was found.
        /// </summary>
        private AccountID localPlayerId => ironMatch?.GetLocalPlayerEntity().OwningPlayerID;

        private IronEntities ironEntities => ironMatch?.MatchData.AnimationEntities;

        /// <summary>
        /// Each handler added here is removed again in OnDestroy; the two lists must stay in step.
        /// </summary>
        private void Start()
        {
            incrementAttackerIndex = false;
            incrementDefenderIndex = false;
            showHouseCardStrength = false;
            combatPresentationEvents.IncrementAttackerSupport += incrementAttackerSupport;
            combatPresentationEvents.IncrementDefenderSupport += incrementDefenderSupport;
            combatPresentationEvents.UpdateHouseCardStrength += updateHouseCardStrength;
            combatPresentationEvents.AttackerOverrideReceived += setAttackerOverrideStrength;
            combatPresentationEvents.DefenderOverrideReceived += setDefenderOverrideStrength;
            combatPresentationEvents.AttackerSupportChangeReceived += setAttackerSupportSteal;
            combatPresentationEvents.DefenderSupportChangeReceived += setDefenderSupportSteal;
            combatPresentationEvents.AttackerTidesAnimationComplete += attackerTidesComplete;
            combatPresentationEvents.DefenderTidesAnimationComplete += defenderTidesComplete;
            combatPresentationEvents.TidesCardsUnblock += unblockTidesAnimations;
            combatPresentationEvents.AttackerReplacedTidesCard += updateAttackerTidesCard;
            combatPresentationEvents.DefenderReplacedTidesCard += updateDefenderTidesCard;

            // combatInfo is bound once here, so every later combat reuses the same attribute
            // object and reads its current Value.
            if (Finder.TryFind(out ironMatch))
            {
                playmat = ironMatch.MatchData.AnimationEntities.Playmat;
                combatInfo = playmat.GetAttribute<CombatInfo>(IronAttributes.CombatInfo);
            }
                
            animatingUnits = new List<UnitAnimations>();
            // The bool marks the side: false for the defender breakdown, true for the attacker
            // breakdown.
            breakdownDefender.Data = new DataComposition(new CombatPlayerInfoDataComponent(false));
            breakdownAttacker.Data = new DataComposition(new CombatPlayerInfoDataComponent(true));

            selectionProvider = Finder.FindOrThrow<SelectionProvider>();
            cameraController = Finder.FindOrThrow<CameraControlProvider>();
        }

        /// <summary>
        /// Runs every frame: first the hide and restore logic while a combat is active, then change
        /// detection on combatInfo.
        /// </summary>
        private void Update()
        {
            if (combatActive && combatAreaTransform != null)
            {
                if (selectionProvider.CurrentChoice != null && combatSelectionKinds.Contains(selectionProvider.CurrentChoice.Kind))
                {
                    // Hide the combat presentation if certain selection types are active
                    if (!presentationHidden)
                    {
                        hideCombatUI();
                    }
                }
                else
                {
                    // the inverse of zoom percent is considered here because a larger value from
                    // cameraController.ZoomPercent means the camera is more zoomed out
                    var zoomPercent = 1f - cameraController.ZoomPercent;
                    
                    var newViewport = new Vector2(
                        combatVisibilityViewport.x + (0.5f - combatVisibilityViewport.x) * zoomPercent,
                        combatVisibilityViewport.y + (0.5f - combatVisibilityViewport.y) * zoomPercent);

                    // Unity viewport space runs from (0, 0) at the bottom left to (1, 1) at the
                    // top right, so 0.5 is the screen centre on each axis.
                    Vector3 viewport = Camera.main.WorldToViewportPoint(combatAreaTransform.position);

                    // The comparisons are strict, so a combat area sitting exactly on the rect
                    // edge counts as outside and hides the panel.
                    if (viewport.x > 0.5f - newViewport.x && viewport.x < 0.5f + newViewport.x && viewport.y > 0.5f - newViewport.y && viewport.y < 0.5f + newViewport.y)
                    {
                        if (presentationHidden)
                        {
                            // Only the restore transition does this work, so Expand is not called
                            // again on every visible frame.
                            combatAnimator.SetBool(HIDE_UI_HASH, false);

                            // only expand the house cards if the active player has one to select. If a vassal is in combat
                            // they need cards to select on their behalf.
                            if (!combatInfo.Value.IsNeutralForceCombat &&
                                ((localPlayerId == combatInfo.Value.Attacker && combatInfo.Value.AttackingCard == null) ||
                                (localPlayerId == combatInfo.Value.Defender && combatInfo.Value.DefendingCard == null) ||
                                hasVassalInCombat))
                            {
                                houseCards.Expand();
                            }

                            presentationHidden = false;
                        }
                    }
                    else if (!presentationHidden)
                    {
                        hideCombatUI();
                    }
                }
            }
            
            // Change detection: Version is compared with the cached value, and the prev/current
            // pair decides whether combat info just appeared or just cleared.
            if (combatInfo != null && combatInfo.Version != cachedVersion)
            {
                // Only null to non-null turns preview on and non-null to null turns it off; a
                // change between two non-null values leaves InCombatPreview as it was.
                if (prevCombatInfo == null && combatInfo.Value != null)
                {
                    InCombatPreview = true;
                }
                else if (prevCombatInfo != null && combatInfo.Value == null)
                {
                    InCombatPreview = false;
                }
                
                cachedVersion = combatInfo.Version;
                prevCombatInfo = combatInfo.Value;
            }
        }
        
        /// <summary>
        /// Sets the HideUI bool, collapses the house card chooser and records the hidden state so
        /// Update will restore it later.
        /// </summary>
        private void hideCombatUI()
        {
            combatAnimator.SetBool(HIDE_UI_HASH, true);
            houseCards.Collapse();
            presentationHidden = true;
        }

        /// <summary>
        /// Clears the pending steal deltas so a later support-change event cannot apply values from
        /// an earlier combat.
        /// </summary>
        private void OnDisable()
        {
            newAttackerSupportDelta = 0;
            newDefenderSupportDelta = 0;
        }

        /// <summary>
        /// Unsubscribes the same twelve handlers Start added, guarded because the events object may
        /// already be destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (combatPresentationEvents != null)
            {
                combatPresentationEvents.IncrementAttackerSupport -= incrementAttackerSupport;
                combatPresentationEvents.IncrementDefenderSupport -= incrementDefenderSupport;
                combatPresentationEvents.UpdateHouseCardStrength -= updateHouseCardStrength;
                combatPresentationEvents.AttackerOverrideReceived -= setAttackerOverrideStrength;
                combatPresentationEvents.DefenderOverrideReceived -= setDefenderOverrideStrength;
                combatPresentationEvents.AttackerSupportChangeReceived -= setAttackerSupportSteal;
                combatPresentationEvents.DefenderSupportChangeReceived -= setDefenderSupportSteal;
                combatPresentationEvents.AttackerTidesAnimationComplete -= attackerTidesComplete;
                combatPresentationEvents.DefenderTidesAnimationComplete -= defenderTidesComplete;
                combatPresentationEvents.TidesCardsUnblock -= unblockTidesAnimations;
                combatPresentationEvents.AttackerReplacedTidesCard -= updateAttackerTidesCard;
                combatPresentationEvents.DefenderReplacedTidesCard -= updateDefenderTidesCard;
            }
        }

        /// <summary>
        /// Shared by support arrival and the sword animation: it releases both
        /// HandleSupportReceived and the animationBlocked waits in HandleValyrianSteelBlade.
        /// </summary>
        private void incrementAttackerSupport()
        {
            incrementAttackerIndex = true;
            animationBlocked = false;
        }

        private void incrementDefenderSupport()
        {
            incrementDefenderIndex = true;
            animationBlocked = false;
        }

        /// <summary>
        /// Releases the wait in HandleHouseCardsSelected that holds the strength labels back until
        /// the reveal reaches this point.
        /// </summary>
        private void updateHouseCardStrength()
        {
            showHouseCardStrength = true;
        }

        /// <summary>
        /// Shows the final override value as it is; HandleHouseCardsSelected and
        /// HandleValyrianSteelBlade skip their own label updates when HasAttackingOverride is set.
        /// </summary>
        private void setAttackerOverrideStrength()
        {
            attackerStrength.text = combatInfo.Value.FinalAttackingOverride.ToString();
        }

        private void setDefenderOverrideStrength()
        {
            defenderStrength.text = combatInfo.Value.FinalDefendingOverride.ToString();
        }

        /// <summary>
        /// Applies the delta stored by HandleStealSupport to the number on the label. Example:
        /// label 7 with a delta of -2 becomes 5, and a delta of 0 leaves it unchanged.
        /// </summary>
        private void setAttackerSupportSteal()
        {
            var strength = int.Parse(attackerStrength.text);
            strength += newAttackerSupportDelta;
            attackerStrength.text = strength.ToString();
        }

        private void setDefenderSupportSteal()
        {
            var strength = int.Parse(defenderStrength.text);
            strength += newDefenderSupportDelta;
            defenderStrength.text = strength.ToString();
        }
        
        /// <summary>
        /// Recomputes the attacker total including support, house card and tides card. Because ??
        /// binds looser than +, an override is used alone; otherwise the sword adds 1 when
        /// UsedValyiranSteelSword is set and the attacker's FiefdomSpot is 0. Example: computed 6
        /// with the sword gives 7.
        /// </summary>
        private void attackerTidesComplete()
        {
            var attackerAttribute = combatInfo.Value.FinalAttackingOverride
                ?? getAttackerStrength(true, true, true)
                + (
                    combatInfo.Value.UsedValyiranSteelSword && getAttacker().GetAttribute(IronAttributes.FiefdomSpot).Value == 0
                    ? 1
                    : 0
                );

            // The buff animation plays only when the number actually changes; the casualty list is
            // refreshed either way.
            if (int.Parse(attackerStrength.text) != attackerAttribute)
            {
                combatAnimator.SetBool(LEFT_BUFF, true);
                attackerStrength.text = attackerAttribute.ToString();
            }

            // Passing true pulls in the tides card's swords, fortifications and skulls, so
            // attackerTidesDataComponent must exist.
            displayAttackerCasualtyList(true);
        }
        
        private void defenderTidesComplete()
        {
            var defenderAttribute = combatInfo.Value.FinalDefendingOverride
                ?? getDefenderStrength(true, true, true)
                + (
                    combatInfo.Value.UsedValyiranSteelSword && getDefender().GetAttribute(IronAttributes.FiefdomSpot).Value == 0
                    ? 1
                    : 0
                );

            if (int.Parse(defenderStrength.text) != defenderAttribute)
            {
                combatAnimator.SetBool(RIGHT_BUFF, true);
                defenderStrength.text = defenderAttribute.ToString();
            }

            displayDefenderCasualtyList(true);
        }

        /// <summary>
        /// Releases the blockedByTides waits in HandleCombatResolution.
        /// </summary>
        private void unblockTidesAnimations()
        {
            blockedByTides = false;
        }

        /// <summary>
        /// Replaces the shown tides card first so the recomputed strength and casualty list read
        /// the new card, then clears animationBlocked to release HandleValyrianSteelBlade.
        /// </summary>
        private void updateAttackerTidesCard()
        {
            attackerTidesDataComponent?.ReplaceCard();
            attackerTidesComplete();
            animationBlocked = false;
        }

        private void updateDefenderTidesCard()
        {
            defenderTidesDataComponent?.ReplaceCard();
            defenderTidesComplete();
            animationBlocked = false;
        }
        
        /// <summary>
        /// Builds strength from the base (march order plus units) and optionally adds support,
        /// house card and tides card. A hidden or missing tides card reports -1 and Math.Max turns
        /// that into 0. Example: base 3, supports 1 and 2, card 2, tides -1 gives 8.
        /// </summary>
        private int getAttackerStrength(bool includeSupport, bool includeHouseCard, bool includeTidesCard = false)
        {
            var strength = getAttackingBaseStrength();

            if (includeSupport)
            {
                foreach (var supportInfo in combatInfo.Value.AttackingSupport)
                {
                    strength += supportInfo.supportAmt;
                }
            }

            if (includeHouseCard)
            {
                var houseCard = getAttackerCard();
                strength += houseCard?.GetAttribute(IronAttributes.Strength).Value ?? 0;
            }

            if (includeTidesCard)
            {
                strength += Math.Max(GetAttackerTOBCardStrength(), 0);
            }

            return strength;
        }
        
        /// <summary>
        /// Same as getAttackerStrength, but the garrison strength is always added whatever the
        /// flags. Example: base 2 with garrison 2 and all flags false gives 4.
        /// </summary>
        private int getDefenderStrength(bool includeSupport, bool includeHouseCard, bool includeTidesCard = false)
        {
            var strength = getDefendingBaseStrength();

            if (includeSupport)
            {
                foreach (var supportInfo in combatInfo.Value.DefendingSupport)
                {
                    strength += supportInfo.supportAmt;
                }
            }

            if (includeHouseCard)
            {
                var houseCard = getDefenderCard();
                strength += houseCard?.GetAttribute(IronAttributes.Strength).Value ?? 0;
            }

            if (includeTidesCard)
            {
                strength += Math.Max(GetDefenderTOBCardStrength(), 0);
            }

            strength += GetDefendingGarrisonStrength();

            return strength;
        }

        /// <summary>
        /// Sets up the panel for a new combat: finds the area transform, pans the camera there and
        /// waits for the pan to finish, fills the providers, activates the panel, shows the initial
        /// strengths and waits for the intro slides.
        /// </summary>
        public IEnumerator HandleCombatInitiated()
        {
            var combatZoneEntity = ironMatch.MatchData.AnimationEntities[combatInfo.Value.combatZone];
            var areaEntities = Finder.FindOrThrow<AreaEntities>();
            // A zone without an Index value maps to -1 before the cast to IronNodeIndex.
            combatAreaTransform = areaEntities.GetAreaTransform((IronNodeIndex)((int?)combatZoneEntity
                .GetAttribute(IronAttributes.Index).Value ?? -1));
            // This local shadows the cameraController field with a fresh lookup of the same
            // provider type.
            var cameraController = Finder.FindOrThrow<CameraControlProvider>();
            regionText.text = combatZoneEntity.GetAttribute(TCAttributes.Name).Value;
            cameraController.PanToLocation(combatAreaTransform.position, true);
            while (cameraController.Panning)
            {
                yield return null;
            }
            
            // hiding in presentation not in component in case multiple house card choices needed in the future
            breakdownAttacker.GetComponent<CombatStrengthBreakdownRenderer>().ShowHouseCard = false;
            breakdownDefender.GetComponent<CombatStrengthBreakdownRenderer>().ShowHouseCard = false;

            // The card slots show the player entities until the house cards are chosen; for a
            // neutral combat the defender is null and its slot keeps its previous data.
            attackingCardProvider.Data = getAttacker();
            var defender = getDefender();
            if (defender != null)
            {
                defendingCardProvider.Data = defender;
            }

            // The providers and activation run only when the panel is off, and the extra frame
            // lets the Animator start before its parameters and states are read.
            if (!combatAnimator.gameObject.activeSelf)
            {
                attackingProvider.Data = getAttacker();
                if (defender != null)
                {
                    defendingProvider.Data = defender;
                }
                else if (combatInfo.Value.IsNeutralForceCombat)
                {
                    var neutralForceEntity = ironMatch.MatchData.AnimationEntities[combatInfo.Value.NeutralForce];
                    defendingProvider.Data = neutralForceEntity;
                }
                combatAnimator.gameObject.SetActive(true);

                yield return null;
            }

            // Starting labels come from the precomputed initial strengths, not from the strength
            // helpers, which return zero units until combatActive is true.
            attackerStrength.text = combatInfo.Value.InitialAttackingStrength.ToString();
            defenderStrength.text = combatInfo.Value.InitialDefendingStrength.ToString();
            
            // wait for the battle panel slides to end here to delay province UI
            while (Animating)
            {
                yield return null;
            }
            
            // Ends the preview state here, after the intro slides, rather than waiting for combat
            // info to clear.
            InCombatPreview = false;
        }
        
        public IEnumerator HandleCombatStarted()
        {
            // Have to set UI to active first so Animator component can be found
            combatAnimator.SetBool(HIDE_UI_HASH, false);
            // BattleStart is raised and CombatExit lowered so an exit left from an earlier combat
            // does not end this one.
            combatAnimator.SetBool(BATTLE_START_HASH, true);
            combatAnimator.SetBool(COMBAT_EXIT_HASH, false);
            presentationHidden = false;
            yield return null;
            
            // The unit stagger runs inside this coroutine by pumping the nested enumerator and
            // forwarding each yielded value, so this step waits for every unit's delay.
            var combatAnimations = startCombatAnimations();
            while (combatAnimations.MoveNext())
            {
                yield return combatAnimations.Current;
            }

            // From here GetUnitsStrength counts real units instead of returning zeros.
            combatActive = true;

            // Show Tides of Battle cards during combat for Tides of Battle match
            if (ironMatch.Match.IsTidesOfBattle)
            {
                // We're attacker on left
                attackerTidesDataComponent = new TidesOfBattleCardComponent(getAttacker(), true);
                // The attacker's card is built for the left side and the defender's for the right,
                // as the bool arguments mark.
                attackerTidesCardProvider.Data = new DataComposition(attackerTidesDataComponent);
                // We're defender on right
                defenderTidesDataComponent = new TidesOfBattleCardComponent(getDefender(), false);
                defenderTidesCardProvider.Data = new DataComposition(defenderTidesDataComponent);
            }
        }

        /// <summary>
        /// Animates each attacking and then each defending support in list order, updating the
        /// strength label after each medallion arrives, then plays the house card intro for players
        /// not in the fight.
        /// </summary>
        public IEnumerator HandleSupportReceived()
        {
            var attackerArmyStrength = getAttackerStrength(false, false);
            var defenderArmyStrength = getDefenderStrength(false, false);
            // The index starts at -1 and each pass peeks at index + 1, so the loop runs once per
            // support entry and none for an empty list.
            var attackerSupportIndex = -1;
            while (attackerSupportIndex < combatInfo.Value.AttackingSupport.Count - 1)
            {
                var supportInfo = combatInfo.Value.AttackingSupport[attackerSupportIndex + 1];
                var supportEntity = ironMatch.MatchData.AnimationEntities.All[supportInfo.location];
                // When no owning player is found, a warning is logged and the provider keeps its
                // previous data, but the animation and the strength update still run.
                var supportPlayerID = SelectionUtil.GetOwningPlayerID(supportEntity);
                if (supportPlayerID != null)
                {
                    attackingSupportProvider.Data = new DataComposition(
                        ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(supportPlayerID).Clone(),
                        new CombatSupportDataComponent(supportInfo.supportAmt));

                }
                else
                {
                    Debug.LogWarning($"Unable to get supportPlayerID from {supportEntity.EntityID}");
                }

                // The extra frame lets the Animator take in the new bool before the handshake wait
                // begins.
                combatAnimator.SetBool(SUPPORT_LEFT_HASH, true);
                yield return null; // Sync with animator

                // Wait for increment from arrival on the battle medallion
                while (!incrementAttackerIndex)
                {
                    yield return null;
                }
                
                attackerSupportIndex++;
                incrementAttackerIndex = false;

                // Running total from the army base. Example: base 3 with supports of 1 and 2 shows
                // 4, then 6.
                attackerArmyStrength += combatInfo.Value.AttackingSupport[attackerSupportIndex].supportAmt;
                attackerStrength.text = attackerArmyStrength.ToString();

                // Wait for finish
                while (Animating)
                {
                    yield return null;
                }
            }

            var defenderSupportIndex = -1;
            while (defenderSupportIndex < combatInfo.Value.DefendingSupport.Count - 1)
            {
                var supportInfo = combatInfo.Value.DefendingSupport[defenderSupportIndex + 1];
                var supportEntity = ironMatch.MatchData.AnimationEntities.All[supportInfo.location];
                var supportPlayerID = SelectionUtil.GetOwningPlayerID(supportEntity);
                if (supportPlayerID != null)
                {
                    defendingSupportProvider.Data = new DataComposition(
                        ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(supportPlayerID).Clone(),
                        new CombatSupportDataComponent(supportInfo.supportAmt));
                }
                else
                {
                    Debug.LogWarning($"Unable to get supportPlayerID from {supportEntity.EntityID}");
                }

                combatAnimator.SetBool(SUPPORT_RIGHT_HASH, true);
                yield return null; // Sync with animator
                
                // Wait for increment from arrival on the battle medallion
                while (!incrementDefenderIndex)
                {
                    yield return null;
                }

                defenderSupportIndex++;
                incrementDefenderIndex = false;

                // The defender running total starts from getDefenderStrength, so it already
                // contains the garrison.
                defenderArmyStrength += combatInfo.Value.DefendingSupport[defenderSupportIndex].supportAmt;
                defenderStrength.text = defenderArmyStrength.ToString();

                // Wait for finish
                while (Animating)
                {
                    yield return null;
                }
            }

            // HouseCardIntro Animation
            var localPlayer = ironMatch.GetLocalPlayerEntity().OwningPlayerID;
            // Plays the intro only for a local player who is neither combatant and has no vassal
            // in the fight; combatants see the choice dialog instead.
            if (!combatInfo.Value.IsNeutralForceCombat && localPlayer != combatInfo.Value.Attacker && localPlayer != combatInfo.Value.Defender && !hasVassalInCombat)
            {
                combatAnimator.SetBool(HOUSE_CARD_INTRO, true);
            }

            while(Animating)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Stores both deltas for the later support-change events, but plays only one steal
        /// animation: the attacker's if its delta is negative, otherwise the defender's if that one
        /// is. Example: attacker -2 and defender +2 shows 2 on the left debuff, and each label
        /// moves when its own event arrives.
        /// </summary>
        public void HandleStealSupport(int attackerSupportDelta, int defenderSupportDelta)
        {
            newAttackerSupportDelta = attackerSupportDelta;
            newDefenderSupportDelta = defenderSupportDelta;
            
            if (attackerSupportDelta < 0)
            {
                combatTotalAdjustment.text = Mathf.Abs(attackerSupportDelta).ToString();
                combatAnimator.SetBool(LEFT_ABILITY_SUPPORT_STEAL_DEBUFF, true);
            }
            else if (defenderSupportDelta < 0)
            {
                combatTotalAdjustment.text = Mathf.Abs(defenderSupportDelta).ToString();
                combatAnimator.SetBool(RIGHT_ABILITY_SUPPORT_STEAL_DEBUFF, true);
            }
        }
        
        /// <summary>
        /// The delta is shown as given, and both debuff animations may play at once.
        /// </summary>
        public void HandleSupportRemoved(bool removeAttackerSupport, bool removeDefenderSupport, int delta)
        {
            combatTotalAdjustment.text = delta.ToString();

            if (removeAttackerSupport)
            {
                combatAnimator.SetBool(LEFT_ABILITY_SUPPORT_DEBUFF, true);
            }

            if (removeDefenderSupport)
            {
                combatAnimator.SetBool(RIGHT_ABILITY_SUPPORT_DEBUFF, true);
            }
        }

        /// <summary>
        /// Shows both chosen house cards, plays the reveal or ability animation on each side, then
        /// updates casualties and strengths once the reveal signals, and finally blocks tides cards
        /// in tides matches.
        /// </summary>
        public IEnumerator HandleHouseCardsSelected()
        {
            var cardCount = 0;

            if (combatInfo.Value.AttackingCard != null)
            {
                var attackingCardEntity = ironMatch.MatchData.AnimationEntities.All[combatInfo.Value.AttackingCard];
                attackingCardProvider.Data = attackingCardEntity;
                cardCount++;
            }

            if (combatInfo.Value.DefendingCard != null)
            {
                var defendingCardEntity = ironMatch.MatchData.AnimationEntities.All[combatInfo.Value.DefendingCard];
                defendingCardProvider.Data = defendingCardEntity;
                cardCount++;
            }
            
            // Show strength breakdown if both cards are present
            if (cardCount == 2)
            {
                breakdownAttacker.GetComponent<CombatStrengthBreakdownRenderer>().ShowHouseCard = true;
                breakdownAttacker.Data.GetOne<CombatPlayerInfoDataComponent>().Refresh();
                
                breakdownDefender.GetComponent<CombatStrengthBreakdownRenderer>().ShowHouseCard = true;
                breakdownDefender.Data.GetOne<CombatPlayerInfoDataComponent>().Refresh();
            }

            combatAnimator.SetBool(HOUSE_CARD_INTRO, true);

            int leftAbility;
            int rightAbility;

            // A side with an override plays the ability animation, which is a debuff or buff
            // depending on OverrideAffectsOpponent, a single flag shared by both sides; a side
            // without an override plays the plain reveal.
            if (combatInfo.Value.HasAttackingOverride)
            {
                leftAbility = combatInfo.Value.OverrideAffectsOpponent? LEFT_HOUSE_CARD_ABILITY_DEBUFF: LEFT_HOUSE_CARD_ABILITY_BUFF;
            }
            else
            {
                leftAbility = LEFT_HOUSE_CARD_REVEAL;
            }

            if (combatInfo.Value.HasDefendingOverride)
            {
                rightAbility = combatInfo.Value.OverrideAffectsOpponent? RIGHT_HOUSE_CARD_ABILITY_DEBUFF: RIGHT_HOUSE_CARD_ABILITY_BUFF;
            }
            else
            {
                rightAbility = RIGHT_HOUSE_CARD_REVEAL;
            }

            combatAnimator.SetBool(leftAbility, true);
            combatAnimator.SetBool(rightAbility, true);

            // wait for the battle panel to stop sliding before showing strength
            yield return null;

            // a hidden presentation never receives the strength event from the animation
            if (presentationHidden)
            {
                // Without this, a hidden panel would wait here forever for an event that never
                // fires.
                showHouseCardStrength = true;
            }
            
            while (!showHouseCardStrength)
            {
                yield return null;
            }
            
            // The casualty lists are built without tides data here; the tides completion handlers
            // rebuild them with tides later.
            displayCasualtyList(false);

            // With an override or changed support the labels are written by the override and steal
            // handlers instead; otherwise they show support plus house card.
            if (!combatInfo.Value.HasAttackingOverride && !combatInfo.Value.HasSupportOverrides)
            {
                attackerStrength.text = getAttackerStrength(true, true).ToString();
            }

            if (!combatInfo.Value.HasDefendingOverride && !combatInfo.Value.HasSupportOverrides)
            {
                defenderStrength.text = getDefenderStrength(true, true).ToString();
            }
            
            // since player's cards are revealed at the same time, the house card animations 
            // last until the spinning animation are complete.
            while (Animating)
            {
                yield return null;
            }

            // Block tides cards if any from being revealed partway through house card animation
            if (ironMatch.Match.IsTidesOfBattle)
            {
                // Held until the TidesCardsUnblock event or the tides swap branch of
                // HandleValyrianSteelBlade clears it.
                blockedByTides = true;
            }
        }

        /// <summary>
        /// Plays the sword bonus animation when the sword was used, or in a tides match the tides
        /// card swap when a card was replaced, waits for the animation to signal, then writes the
        /// new strength unless an override owns that label.
        /// </summary>
        public IEnumerator HandleValyrianSteelBlade()
        {
            var isTides = ironMatch.Match.IsTidesOfBattle;
            if (combatInfo.Value.UsedValyiranSteelSword)
            {
                combatTotalAdjustment.text = "1";
                animationBlocked = true;
                // The attacker's side is checked first, so the sword bonus goes to the defender
                // only if the attacker holds no sword.
                if (playerHasSword(getAttacker()))
                {
                    combatAnimator.SetBool(LEFT_VALYRIAN_STEEL, true);

                    // Wait until sword animation is over for the adjustment
                    while (animationBlocked)
                    {
                        yield return null;
                    }

                    if (!combatInfo.Value.HasAttackingOverride)
                    {
                        // Example: support plus house card and tides totalling 6 shows 7. isTides
                        // decides whether the tides card is counted.
                        attackerStrength.text = (getAttackerStrength(true, true, isTides) + 1).ToString();
                    }
                }
                else if (playerHasSword(getDefender()))
                {
                    combatAnimator.SetBool(RIGHT_VALYRIAN_STEEL, true);
                    while (animationBlocked)
                    {
                        yield return null;
                    }

                    if (!combatInfo.Value.HasDefendingOverride)
                    {
                        defenderStrength.text = (getDefenderStrength(true, true, isTides) + 1).ToString();
                    }
                }
            }
            else if (isTides && combatInfo.Value.ReplacedTidesCard)
            {
                animationBlocked = true;
                if (playerHasSword(getAttacker()))
                {
                    combatAnimator.SetBool(LEFT_TIDES_CARD_SWAP, true);

                    // Wait until Tides of Battle animation is over for the adjustment
                    while (animationBlocked)
                    {
                        yield return null;
                    }

                    if (!combatInfo.Value.HasAttackingOverride)
                    {
                        attackerStrength.text = getAttackerStrength(true, true, true).ToString();
                    }
                }
                else
                {
                    combatAnimator.SetBool(RIGHT_TIDES_CARD_SWAP, true);
                    
                    // Wait until Tides of Battle animation is over for the adjustment
                    while (animationBlocked)
                    {
                        yield return null;
                    }

                    if (!combatInfo.Value.HasDefendingOverride)
                    {
                        defenderStrength.text = getDefenderStrength(true, true, true).ToString();
                    }
                }

                // The swap branch clears the tides block itself, so HandleCombatResolution does
                // not wait for another unblock event.
                blockedByTides = false;
            }

            // Have to yield return null after this because else it seems to be skipping a frame
            // in the routine and causing us to go through next statement too early, leading us to
            // throw ArgumentNullException in the result presentation
            yield return null;
        }

        /// <summary>
        /// Determines if the given player has a sword, whether in a territory card fiefdom or up in the
        /// lord/vassal relationship in a vassal command.
        ///
        /// NOTE:, only the player for when the command is going to initiate should ever be used as the first parameter
        /// to this function.
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        private bool playerHasSword(EntityComponent player)
        {
            // A vassal's sword is looked up on its lord, found through IsVassalTo; anyone else is
            // checked for its own SwordToken child.
            if (player.GetAttribute(IronAttributes.IsVassal).Value is true)
            {
                // vassals never have swords, check the lord
                var primaryPlayer = player.GetAttribute<AccountID>(IronAttributes.IsVassalTo).Value;
                return ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(primaryPlayer)
                           .GetChildByName("SwordToken") is not null;
            }

            return player.GetChildByName("SwordToken") is not null;
        }

        /// <summary>
        /// Refreshes the breakdown panels, hides or replaces tides cards once all earlier waits are
        /// clear, then plays the tiebreaker and victory animations and waits for them.
        /// </summary>
        public IEnumerator HandleCombatResolution(CombatResolutionEffect combatResolutionEffect)
        {
            breakdownAttacker.Data.GetOne<CombatPlayerInfoDataComponent>().Refresh();
            breakdownDefender.Data.GetOne<CombatPlayerInfoDataComponent>().Refresh();

            // Without a replacement the tides cards hide at once; with one, hiding waits until the
            // sword animations finish.
            if (!combatInfo.Value.ReplacedTidesCard)
            {
                // We have to wait until swords animation is done then hide tides cards
                attackerTidesDataComponent?.Hide();
                defenderTidesDataComponent?.Hide();
            }

            yield return null;
            
            // Waits for the sword handshake, the tides block and the Animator together, so the
            // result cannot play over an earlier animation.
            while (animationBlocked || blockedByTides || Animating)
            {
                yield return null;
            }

            // We have to wait until swords animations are done before replacing cards
            if (combatInfo.Value.ReplacedTidesCard)
            {
                // Block until the replacement animations are done
                blockedByTides = true;
                attackerTidesDataComponent?.Hide();
                defenderTidesDataComponent?.Hide();
                while (blockedByTides)
                {
                    yield return null;
                }
            }

            var attackerWon = combatResolutionEffect.winner == combatInfo.Value.Attacker;
            // Example: scores 5 and 5 with the defender as winner sets Tiebreaker true and
            // RightVictory; scores 6 and 4 with the attacker winning sets Tiebreaker false and
            // LeftVictory.
            combatAnimator.SetBool(COMBAT_TIEBREAKER_HASH, combatResolutionEffect.attackerScore == combatResolutionEffect.defenderScore);
            if (attackerWon)
            {
                combatAnimator.SetBool(LEFT_VICTORY_HASH, true);
            }
            else
            {
                combatAnimator.SetBool(RIGHT_VICTORY_HASH, true);
            }

            while (Animating)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Does nothing outside a neutral force combat. Setting combatActive lets the later
        /// CombatEnded call run its cleanup, which it skips while combatActive is false.
        /// </summary>
        public IEnumerator HandleNeutralForceCombatResolution(bool attackerWins)
        {
            if (combatInfo.Value.IsNeutralForceCombat)
            {
                combatActive = true;
                
                if (attackerWins)
                {
                    combatAnimator.SetBool(NEUTRAL_VICTORY, true);
                }
                else
                {
                    combatAnimator.SetBool(NEUTRAL_DEFEAT, true);
                }
                
                yield return null;
                
                while (Animating)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Waits for the WaitForAnyInput enumerator to finish, plays the exit animation, waits for
        /// it, then tears the combat down.
        /// </summary>
        public IEnumerator HandleCombatDismissed(CombatDismissEffect combatDismissEffect = null)
        {
            var waitForAnyInput = new WaitForAnyInput(true);
            while (waitForAnyInput.MoveNext())
            {
                yield return null;
            }

            combatAnimator.SetBool(COMBAT_EXIT_HASH, true);
            yield return null;

            while (Animating)
            {
                yield return null;
            }

            CombatEnded();
        }

        /// <summary>
        /// Returns at once when no combat is active, so repeated calls are harmless. Otherwise it
        /// resets the flags, unit animations, panel, casualty data and breakdowns for the next
        /// combat.
        /// </summary>
        public void CombatEnded()
        {
            if (!combatActive)
            {
                return;
            }

            showHouseCardStrength = false;
            endCombatAnimations();
            combatAnimator.gameObject.SetActive(false);
            combatActive = false;
            combatAreaTransform = null;

            attackerDataComponent?.Reset();
            defenderDataComponent?.Reset();

            breakdownDefender.Data.GetOne<CombatPlayerInfoDataComponent>().Reset();
            breakdownDefender.GetComponent<CombatStrengthBreakdownRenderer>().ShowHouseCard = false;
            
            breakdownAttacker.Data.GetOne<CombatPlayerInfoDataComponent>().Reset();
            breakdownAttacker.GetComponent<CombatStrengthBreakdownRenderer>().ShowHouseCard = false;
        }

        public void ShowGenericCardEffect(EntityID cardID)
        {
            // Plays the ability highlight on whichever side played the given card; an unknown id
            // plays nothing.
            if (combatInfo?.Value.AttackingCard == cardID)
            {
                combatAnimator.SetBool(LEFT_ABILITY, true);
            }
            else if (combatInfo?.Value.DefendingCard == cardID)
            {
                combatAnimator.SetBool(RIGHT_ABILITY, true);
            }
        }

        /// <summary>
        /// Starts the combat pose on each child of the combat zone that has a unit transform,
        /// pausing a random stagger after each. Children without a transform are skipped with no
        /// pause.
        /// </summary>
        private IEnumerator startCombatAnimations()
        {
            var combatZone = combatInfo.Value.combatZone;
            var combatZoneEntity = ironMatch.MatchData.AnimationEntities[combatZone];
            var areaEntities = Finder.FindOrThrow<AreaEntities>();
            foreach (var unit in combatZoneEntity.Children)
            {
                var unitTransform = areaEntities.GetUnitTransform(unit);
                if (unitTransform)
                {
                    var unitAnimations = unitTransform.GetComponent<UnitRenderer>().UnitAnimations;
                    unitAnimations.CombatStart();
                    animatingUnits.Add(unitAnimations);
                    
                    var timer = 0f;
                    var waitTime = UnityEngine.Random.Range(combatStaggerMinTime, combatStaggerMaxTime);
                    while (timer < waitTime)
                    {
                        timer += Time.deltaTime;
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the attacker's casualty data on first use and updates it on later calls; skulls
        /// come only from the tides card, so they are 0 when includeTides is false.
        /// </summary>
        private void displayAttackerCasualtyList(bool includeTides)
        {
            if (attackerCasualtyProvider.Data == null)
            {
                attackerDataComponent = new CombatCasualtyDataComponent(getAttackerSwords(includeTides), getAttackerFortifications(includeTides), includeTides ? getAttackerSkulls() : 0);
                attackerCasualtyProvider.Data = new DataComposition(attackerDataComponent);
            }
            else
            {
                attackerDataComponent.UpdateWith(getAttackerSwords(includeTides), getAttackerFortifications(includeTides), includeTides ? getAttackerSkulls() : 0);
            }
        }
        
        /// <summary>
        /// Same as the attacker version but for the defender's card, tides card and provider.
        /// </summary>
        private void displayDefenderCasualtyList(bool includeTides)
        {
            if (defenderCasualtyProvider.Data == null)
            {
                defenderDataComponent = new CombatCasualtyDataComponent(getDefenderSwords(includeTides), getDefenderFortifications(includeTides), includeTides ? getDefenderSkulls() : 0);
                defenderCasualtyProvider.Data = new DataComposition(defenderDataComponent);
            }
            else
            {
                defenderDataComponent.UpdateWith(getDefenderSwords(includeTides), getDefenderFortifications(includeTides), includeTides ? getDefenderSkulls() : 0);
            }
        }

        /// <summary>
        /// Refreshes both casualty lists with the same tides setting.
        /// </summary>
        private void displayCasualtyList(bool includeTides)
        {
            displayAttackerCasualtyList(includeTides);
            displayDefenderCasualtyList(includeTides);
        }

        /// <summary>
        /// Called when combat is dismissed to leave the combat state
        /// </summary>
        private void endCombatAnimations()
        {
            foreach (var animations in animatingUnits)
            {
                if (animations != null)
                {
                    animations.CombatEnd();
                }
            }
            // Emptied so the next combat starts with no leftover units.
            animatingUnits.Clear();
        }

        /// <summary>
        /// Gets the strength in the combat zone for the defending player.
        /// </summary>
        /// <returns></returns>
        private int getDefendingBaseStrength()
        {
            // Adds the Garrison-type order found by GetDefendingDefenseOrderStrength to the unit
            // strength; the garrison token itself is added separately by getDefenderStrength.
            var defenseStrength = GetDefendingDefenseOrderStrength();

            GetUnitsStrength(out var unitData, combatInfo.Value.Defender);

            return defenseStrength + unitData.TotalStrength;
        }

        /// <summary>
        /// Gets the strength in the combat zone for the attacking player.
        /// </summary>
        /// <returns></returns>
        private int getAttackingBaseStrength()
        {
            // The march order is read from the location the attack came from, not from the combat
            // zone.
            var marchStrength = GetAttackingMarchOrderStrength();

            GetUnitsStrength(out var unitData, combatInfo.Value.Attacker);

            return marchStrength + unitData.TotalStrength;
        }

        /// <summary>
        /// Gets the unit's strength information in the combat zone, for use in the strength breakdown panel and combat resolution.
        /// That panel does not include the Garrison order strength in the unit display, so the garrison is ignored, along with values of 0.
        /// </summary>
        /// <param name="combatPlayerId">the player's strength we are querying for</param>
        /// <returns></returns>
        public void GetUnitsStrength(out UnitStrengthCombatData strengthCombatData, AccountID combatPlayerId)
        {
            // Before combatActive is set, a normal combat reports four empty (count, strength)
            // pairs; neutral force combats are counted right away.
            if (!combatActive && !combatInfo.Value.IsNeutralForceCombat)
            {
                strengthCombatData = new UnitStrengthCombatData((0, 0), (0, 0), (0, 0), (0, 0));
                return;
            }
            
            var combatZoneEntity = ironEntities[combatInfo.Value.combatZone];

            // check whether the attacker is attacking a zone holding a castle or a stronghold
            var attackingFortifiedZone = false;
            // Only the attacker checks for a Castle or Stronghold child in the zone, because only
            // the attacker's siege engines count.
            if (combatPlayerId == combatInfo.Value.Attacker)
            {
                for (var i = 0; i < combatZoneEntity.Children.Count; i++)
                {
                    var ironType = combatZoneEntity.Children[i].GetAttribute(IronAttributes.IronType).Value;
                    if (ironType != IronTypes.Castle && ironType != IronTypes.Stronghold)
                    {
                        continue;
                    }

                    attackingFortifiedZone = true;
                    break;
                }
            }
            
            var footmen = 0; 
            var knights = 0; 
            var ships = 0;
            var siegeEngines = 0; 
            
            var footmanStrength = 0; 
            var knightStrength = 0;
            var shipStrength = 0;
            var siegeEngineStrength = 0;
            
            for (var i = 0; i < combatZoneEntity.Children.Count; i++)
            {
                var unit = combatZoneEntity.Children[i];
                if (unit.OwningPlayerID != combatPlayerId)
                {
                    continue;
                }
                
                // A routed unit still raises its type's count but adds no strength while
                // combatPhase, as an int, is below 8; from 8 on its strength counts again.
                var isRouted = unit.GetAttribute(IronAttributes.Routed).Value == true && (int) combatInfo.Value.combatPhase < 8;
                
                var unitIronType = unit.GetAttribute(IronAttributes.IronType).Value;
                var currentStrength = unit.GetAttribute(IronAttributes.Strength).Value ?? 0;
                switch (unitIronType)
                {
                    case IronTypes.Footman:
                        footmen++;
                        footmanStrength += isRouted ? 0 : currentStrength;
                        break;
                    case IronTypes.Knight:
                        knights++;
                        knightStrength += isRouted ? 0 : currentStrength;
                        break;
                    case IronTypes.Ship:
                        ships++;
                        shipStrength += isRouted ? 0 : currentStrength;
                        break;
                    // Siege engines use a fixed 4 and ignore their own Strength attribute; for a
                    // defender, or for an attacker of an unfortified zone, they add neither count
                    // nor strength.
                    case IronTypes.SiegeEngine:
                        // siege engines only count for the attacker of a castle or stronghold, at 4 each
                        if (combatPlayerId == combatInfo.Value.Attacker && attackingFortifiedZone)
                        {
                            siegeEngines++;
                            siegeEngineStrength += 4;
                        }
                        break;
                }
            }
            
            var footmanTuple = (footmen, footmanStrength);
            var knightTuple = (knights, knightStrength);
            var shipTuple = (ships, shipStrength);
            var siegeEngineTuple = (siegeEngines, siegeEngineStrength);

            // Each tuple is (count, strength). Example: two footmen of strength 1 with one routed
            // in an early phase gives (2, 1).
            strengthCombatData = new UnitStrengthCombatData(footmanTuple, knightTuple, shipTuple, siegeEngineTuple); 
        }

        /// <summary>
        /// Gets the defending player's Garrison strength in the combat zone.
        /// </summary>
        /// <returns></returns>
        public int GetDefendingGarrisonStrength()
        {
            // Reads the first Garrison-type child of the combat zone and returns 0 when there is
            // none or it has no strength value.
            var garrison = ironEntities[combatInfo.Value.combatZone].GetChildByIronType(IronTypes.Garrison);
            if (garrison != null)
            {
                return garrison.GetAttribute(IronAttributes.Strength).Value ?? 0;
            }

            return 0;
        }

        /// <summary>
        /// Gets the strength of the defense order in the combat zone.
        /// </summary>
        /// <returns></returns>
        public int GetDefendingDefenseOrderStrength()
        {
            var combatZoneEntity = ironEntities[combatInfo.Value.combatZone];
            // Returns the strength of the first Order child whose order types include
            // OrderTypes.Garrison, or 0 when none does.
            for (var i = 0; i < combatZoneEntity.Children.Count; i++)
            {
                var unit = combatZoneEntity.Children[i];
                if (unit.GetAttribute(IronAttributes.IronType).Value == IronTypes.Order &&
                    unit.GetAttribute(IronAttributes.OrderType).Value.Contains(OrderTypes.Garrison))
                {
                    return unit.GetAttribute(IronAttributes.Strength).Value ?? 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the movement order present in the attacker's chosen march location (since the march order leaves the attacker's chosen location) in an ongoing combat animation.
        /// </summary>
        /// <returns></returns>
        public int GetAttackingMarchOrderStrength()
        {
            // Returns the first Order child with a Movement order type at AttackingFromLocation,
            // or 0 when none is found.
            var attackerMarchLocation = ironEntities[combatInfo.Value.AttackingFromLocation];
            for (var i = 0; i < attackerMarchLocation.Children.Count; i++)
            {
                var unit = attackerMarchLocation.Children[i];
                if (unit.GetAttribute(IronAttributes.IronType).Value == IronTypes.Order &&
                    unit.GetAttribute(IronAttributes.OrderType).Value.Contains(OrderTypes.Movement))   
                {
                    return unit.GetAttribute(IronAttributes.Strength).Value ?? 0;
                }
            }

            return 0;
        }
        
        /// <summary>
        /// Gets tides card strength value for the attacker
        /// </summary>
        /// <returns></returns>
        public int GetAttackerTOBCardStrength()
        {
            // Returns -1 when there is no card, no visibility list, or no strength value, so
            // callers clamp it with Math.Max.
            var tobCard = attackerTidesDataComponent?.Card;
            var visibleToAccounts = tobCard?.GetAttribute(IronAttributes.VisibleToAccounts)?.Value;

            if (visibleToAccounts is null)
            {
                // Not visible to local player
                return -1;
            }

            // A card counts as visible when its list names the local player or when the list is
            // empty. Example: a list naming only the opponent gives -1.
            if (!visibleToAccounts.Contains(localPlayerId) && !visibleToAccounts.IsEmpty())
            {
                // Not visible to local player
                return -1;
            }

            return tobCard.GetAttribute(IronAttributes.Strength).Value ?? -1;
        }

        /// <summary>
        /// Gets tides card strength value for the defender
        /// </summary>
        /// <returns></returns>
        public int GetDefenderTOBCardStrength()
        {
            // Same visibility rules as the attacker version, applied to the defender's tides card.
            var tobCard = defenderTidesDataComponent?.Card;
            var visibleToAccounts = tobCard?.GetAttribute(IronAttributes.VisibleToAccounts)?.Value;

            if (visibleToAccounts is null)
            {
                // Not visible to local player
                return -1;
            }

            if (!visibleToAccounts.Contains(localPlayerId) && !visibleToAccounts.IsEmpty())
            {
                // Not visible to local player
                return -1;
            }

            return tobCard.GetAttribute(IronAttributes.Strength).Value ?? -1;
        }

        private EntityComponent getAttacker()
        {
            // Looks up the player entity for the account stored in combatInfo; getDefender passes
            // a null account when the combat has no defender, as in neutral force combats.
            return ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(combatInfo?.Value.Attacker);
        }

        private EntityComponent getDefender()
        {
            return ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(combatInfo?.Value?.Defender);
        }

        /// <summary>
        /// A null card id gives null, which the strength, sword and fortification helpers turn into
        /// 0.
        /// </summary>
        private EntityComponent getAttackerCard()
        {
            return combatInfo?.Value.AttackingCard == null ? null : ironMatch.MatchData.AnimationEntities[combatInfo.Value.AttackingCard];
        }

        private EntityComponent getDefenderCard()
        {
            // An empty card slot holds no card.
            return combatInfo?.Value.DefendingCard == null ? null : ironMatch.MatchData.AnimationEntities[combatInfo.Value.DefendingCard];
        }

        /// <summary>
        /// Sums swords from the house card and, when includeTides is true, from the tides card; a
        /// missing card or value adds 0.
        /// </summary>
        private int getAttackerSwords(bool includeTides)
        {
            var swords = getAttackerCard()?.GetAttribute(IronAttributes.Swords).Value ?? 0;
            if (includeTides)
            {
                swords += attackerTidesDataComponent.Card?.GetAttribute(IronAttributes.Swords).Value ?? 0;
            }
            
            return swords;
        }

        private int getDefenderSwords(bool includeTides)
        {
            // Like the attacker version, a missing defending card adds no swords.
            var swords = getDefenderCard()?.GetAttribute(IronAttributes.Swords).Value ?? 0;
            if (includeTides)
            {
                swords += defenderTidesDataComponent.Card?.GetAttribute(IronAttributes.Swords).Value ?? 0;
            }

            return swords;
        }

        /// <summary>
        /// Same shape as the sword helpers, for the Fortifications attribute.
        /// </summary>
        private int getAttackerFortifications(bool includeTides)
        {
            var fortifications = getAttackerCard()?.GetAttribute(IronAttributes.Fortifications).Value ?? 0;
            if (includeTides)
            {
                fortifications += attackerTidesDataComponent.Card?.GetAttribute(IronAttributes.Fortifications).Value ?? 0;
            }

            return fortifications;
        }

        private int getDefenderFortifications(bool includeTides)
        {
            var fortifications = getDefenderCard()?.GetAttribute(IronAttributes.Fortifications).Value ?? 0;
            if (includeTides)
            {
                fortifications += defenderTidesDataComponent.Card?.GetAttribute(IronAttributes.Fortifications).Value ?? 0;
            }

            return fortifications;
        }

        /// <summary>
        /// Skulls come only from the tides card and are 0 when there is no tides component or no
        /// card.
        /// </summary>
        private int getAttackerSkulls()
        {
            return attackerTidesDataComponent?.Card?.GetAttribute(IronAttributes.Skulls).Value ?? 0;
        }

        private int getDefenderSkulls()
        {
            return defenderTidesDataComponent?.Card?.GetAttribute(IronAttributes.Skulls).Value ?? 0;
        }
    }
}
