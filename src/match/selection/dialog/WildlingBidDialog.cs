/*
 * Wildling bid panel that expands during the wildling selection phase and lets the local player
 * pick a bid on a slider. It later reveals each player's bid and their total. Update compares the
 * playmat phase each frame with baseShow, a flag set by onShow and onHide, to expand or collapse
 * the panel; expanding populates it one frame later. populateDialog fills the opponent slots and
 * the slider from the current IntChoiceRequiredNode. Event_SubmitBid sends the bid, and
 * SetBidResults shows the outcome. HidePlayerBid affects only the next populate.
 */
using System.Collections;
using System.Linq;
using Canis;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using iron.match.commands;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages;
using IronCanis.networking.messages.effect;
using iron.match.renderers;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
using iron.match.ui;
using iron.ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class WildlingBidDialog : SelectionDialog
    {
        [SerializeField] private Animator expandAnimator;
        [SerializeField] private Animator bidAnimator;
        [SerializeField] private Slider bidSlider;
        [SerializeField] private BidOnTrackPlayerRenderer[] playerRenderers;
        [SerializeField] private TMP_Text nightsWatchScore;
        [SerializeField] private SubscriptionProvider localPlayerProvider;
        [SerializeField] private SubscriptionProvider[] playerProviders;
        [SerializeField] private FamilyHouses[] houses;
        [SerializeField] private Button submitBidButton;
        [SerializeField] private SliderText sliderText;
        private IronBaseMatch ironMatch;
        /// <summary>
        /// Phase value last acted on; set when the wildling phase starts and when the panel
        /// collapses.
        /// </summary>
        private int currentPhase;

        private readonly int EXPAND_HASH = Animator.StringToHash("Expanded");
        private readonly int BID_PLACED_HASH = Animator.StringToHash("BidPlaced");

        /// <summary>
        /// Whether the panel should be open; set by onShow and onHide and by phase changes in
        /// Update.
        /// </summary>
        private bool baseShow;
        /// <summary>
        /// Whether the expand animation is on. The panel opens only when baseShow holds and the
        /// phase is wildling, and it closes only when both have stopped.
        /// </summary>
        private bool isActuallyShown;
        /// <summary>
        /// Set once the local result is shown, so a later populate without a selection node keeps
        /// the slider text.
        /// </summary>
        private bool resultsSet;
        /// <summary>
        /// House whose slot stays off during the next populateDialog, which then resets it to 0.
        /// </summary>
        private FamilyHouses hiddenHouse;
        private bool hideSubmitBidOnNextShow;
        
        private void Awake()
        {
            // Keeps the bid animator's state, such as BidPlaced, when the object is disabled and
            // enabled again.
            bidAnimator.keepAnimatorControllerStateOnDisable = true;
        }

        private void Start()
        {
            Finder.TryFind(out ironMatch);
        }

        private void Update()
        {
            var phase = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.SelectionPhase).Value;
            // Entering the wildling phase sets baseShow; any later phase change clears it, which
            // lets the panel collapse below.
            if (phase != currentPhase)
            {
                if (phase == (int) Phases.Wildling)
                {
                    currentPhase = phase.Value;
                    baseShow = true;
                } else if (baseShow)
                {
                    baseShow = false;
                }
            }

            if (!isActuallyShown)
            {
                if (baseShow && ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.SelectionPhase).Value == (int)Phases.Wildling)
                {
                    isActuallyShown = true;
                    nightsWatchScore.text = "0";
                    Finder.FindOrThrow<PlayerHudController>().SetChatVisibility(true);
                    expandAnimator.SetBool(EXPAND_HASH, true);
                    // Populating waits one frame after expanding starts; see delayedPopulate.
                    StartCoroutine(delayedPopulate());
                }
            }
            else if(!baseShow && ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.SelectionPhase).Value != (int)Phases.Wildling)
            {
                    isActuallyShown = false;
                    expandAnimator.SetBool(EXPAND_HASH, false);
                    Finder.FindOrThrow<PlayerHudController>().SetChatVisibility(false);
                    // Recording the new phase stops the same change from being handled again next
                    // frame.
                    currentPhase = phase.Value;
            }
        }

        protected override void onShow()
        {
            baseShow = true;
            resultsSet = false;
            // If the panel is already expanded, it repopulates at once; otherwise Update populates
            // after expanding.
            if (isActuallyShown)
            {
                populateDialog((IntChoiceRequiredNode)selectionNode);
            }
        }

        protected override void onHide()
        {
            // Hiding alone does not collapse the panel while the phase stays wildling; Update
            // collapses it only once the phase moves on.
            baseShow = false;
        }

        private IEnumerator delayedPopulate()
        {
            yield return null; //one frame
            populateDialog((IntChoiceRequiredNode)selectionNode);
            // With no selection node, the local player has no bid to make; a stored BidAmount of 0
            // or more is shown as already placed.
            if (selectionNode == null)
            {
                var bidAmount = localPlayerProvider.Data.GetOne<EntityComponent>().GetAttribute(IronAttributes.BidAmount);
                if (bidAmount?.Value != null && bidAmount.Value >= 0)
                {
                    sliderText.HideMaxValue();
                    sliderText.UpdateSliderValue(bidAmount.Value.Value);
                    bidAnimator.SetBool(BID_PLACED_HASH, true);
                }
            }
        }
        
        private void populateDialog(IntChoiceRequiredNode intChoiceRequiredNode)
        {
            var players = ironMatch.Match.TurnOrderedPlayers;
            var localEntity = ironMatch.GetLocalPlayerEntity();
            for (var i = 0 ; i < playerProviders.Length ; i++)
            {
                var provider = playerProviders[i];
                var player = ironMatch.MatchData.AnimationEntities.AllPlayers()
                    .FirstOrDefault(x => x.GetAttribute<FamilyHouses?>(IronAttributes.House).Value == houses[i]);

                if (player == null || player.GetAttribute(IronAttributes.IsVassal).Value == true)
                {
                    provider.gameObject.SetActive(false);
                    continue;
                }
                    
                // The local player's slot is always off; other slots are off only for the house
                // given to HidePlayerBid.
                provider.gameObject.SetActive(houses[i] != hiddenHouse); // will be reenabled on next show if not player house
                if (player == ironMatch.GetLocalPlayerEntity())
                {
                    provider.gameObject.SetActive(false);
                }
                else if (player != null)
                {
                    provider.Data = new DataComposition((DataComponent)player.Clone());
                }
            }
            localPlayerProvider.Data = localEntity;
            // Without a selection node, the slider range is 0 to 0.
            bidSlider.minValue = intChoiceRequiredNode?.MinAmount ?? 0;
            bidSlider.maxValue = intChoiceRequiredNode?.MaxAmount ?? 0;
            bidSlider.value = intChoiceRequiredNode?.MinAmount ?? 0;
            if (intChoiceRequiredNode != null)
            {
                sliderText.ShowMaxValue();
            }
            else if (!resultsSet)
            {
                sliderText.HideText();
            }
            bidAnimator.SetBool(BID_PLACED_HASH, false);
            // Resetting here limits HidePlayerBid to a single populate.
            hiddenHouse = 0;
            if (hideSubmitBidOnNextShow)
            {
                submitBidButton.gameObject.SetActive(false);
                hideSubmitBidOnNextShow = false;
            }
            else
            {
                submitBidButton.gameObject.SetActive(true);
                // A required bid whose maximum is 0 is submitted at once. With no node the lifted
                // comparison is false, so nothing is sent.
                if (intChoiceRequiredNode?.MaxAmount == 0)
                {
                    Event_SubmitBid();
                }
            }
        }

        /// <summary>
        /// Rounds the slider value, so 2.6 bids 3, and gives it to the current node; without a node
        /// it does nothing. Only when the node may advance is the root advanced and, one frame
        /// later, the bid marked as placed.
        /// </summary>
        public void Event_SubmitBid()
        {
            if (selectionNode == null)
                return;
            
            ((IntChoiceRequiredNode) selectionNode).Select(Mathf.RoundToInt(bidSlider.value));
            if (selectionNode.MayAdvance) {
                selectionNode.Root.Advance();
                StartCoroutine(setBidPlaced());
            }
        }
        private IEnumerator setBidPlaced()
        {
            yield return null;
            bidAnimator.SetBool(BID_PLACED_HASH, true);
            sliderText.HideMaxValue();
        }
        public void SetBidResults(WildlingResolutionEffect wildlingResolutionEffect)
        {
            // The local provider may still be empty if results arrive before any populate.
            if (localPlayerProvider.Data == null)
            {
                localPlayerProvider.Data = ironMatch.GetLocalPlayerEntity();
            }
            var foundLocalValue = -1;
            // Takes the first score whose key matches the local player's owning ID; -1 means none
            // was found.
            foreach (var kvp in wildlingResolutionEffect.playerScores)
            {
                if (foundLocalValue < 0 && kvp.Key == localPlayerProvider.Data.GetOne<EntityComponent>().OwningPlayerID)
                {
                    foundLocalValue = kvp.Value;
                }
            }
            foreach (var renderer in playerRenderers)
            {
                foreach (var kvp in wildlingResolutionEffect.playerScores)
                {
                    // Once a renderer's score is matched, the break skips the rest of the scores.
                    // The local player's value is looked up separately above.
                    if (renderer.AccountID == kvp.Key)
                    {
                        renderer.RevealBid(kvp.Value);
                        break;
                    }
                }
            }

            // Only a found local score is shown; resultsSet then stops a later node-less populate
            // from hiding the text.
            if (foundLocalValue >= 0)
            {
                sliderText.HideMaxValue();
                sliderText.UpdateSliderValue(foundLocalValue);
                resultsSet = true;
            }
            setNightsWatchScore(wildlingResolutionEffect);
        }
        
        private void setNightsWatchScore(WildlingResolutionEffect effect)
        {
            // Total of all bids, so bids of 2, 0 and 5 show 7.
            nightsWatchScore.text = effect.playerScores.Values.Sum().ToString();
        }
        
        public void HidePlayerBid(FamilyHouses house)
        {
            // Takes effect at the next populateDialog: that house's slot stays off and the submit
            // button is hidden once.
            hiddenHouse = house;
            hideSubmitBidOnNextShow = true;
        }
    }
}
