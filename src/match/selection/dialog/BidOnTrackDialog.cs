/*
 * Drives the track-bidding dialog: each frame Update polls the playmat's selection phase and
 * currently bid-on track, turning them into a requested-show flag (baseShow) and an expanded state
 * (isActuallyShown) that animators display. Once expanded, populateDialog reads the current
 * selection node and sets up either a bid slider for an integer choice or a tie-break reordering
 * on one of three track renderers, laying out the earlier tracks from each player's spot.
 * Event_SubmitBid feeds the slider value back into the node. SetBidResults later reveals each
 * house's bid and shows the resolved order, grouping tied bids. Several steps wait one frame
 * before touching the UI.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.attributes;
using solnerex.core.comm.events;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
using iron.ui;
using iron.util;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class BidOnTrackDialog : SelectionDialog
    {
        /// <summary>
        /// Animator parameter IDs are hashed once, so the per-frame SetBool and SetInteger calls
        /// avoid string lookups.
        /// </summary>
        private readonly int EXPAND_HASH = Animator.StringToHash("Expanded");
        /// <summary>
        /// Integer layout selector: 1, 2 or 3 for the iron throne, fiefdom and kings court layouts,
        /// and -1 when the dialog collapses.
        /// </summary>
        private readonly int TRACK_HASH = Animator.StringToHash("Track");
        private readonly int BID_PLACED_HASH = Animator.StringToHash("BidPlaced");
        /// <summary>
        /// Bools set true when the local player's hidden-elements list hides that track.
        /// </summary>
        private readonly int IRON_THRONE_HASH = Animator.StringToHash("IronThroneTrackOff");
        private readonly int KINGS_COURT_HASH = Animator.StringToHash("KingsCourtTrackOff");
        private static readonly int Players = Animator.StringToHash("Players");

        #region Fields

        [SerializeField] private Animator expandAnimator;

        [SerializeField] private BidOnTrackDialogTrackRenderer ironThroneTrack;
        [SerializeField] private BidOnTrackDialogTrackRenderer fiefdomTrack;
        [SerializeField] private BidOnTrackDialogTrackRenderer kingsCourtTrack;

        [SerializeField] private TMP_Text trackTitle;

        [SerializeField] private Slider bidSlider;

        /// <summary>
        /// Matched to bidding results by House in delayedBidResults; all of them switch to max-bid
        /// text when no bid is possible.
        /// </summary>
        [SerializeField] private BidOnTrackPlayerRenderer[] playerRenderers;

        /// <summary>
        /// Data is set to the local player entity on every populate, and delayedBidResults reads
        /// the local house back from it.
        /// </summary>
        [SerializeField] private SubscriptionProvider localPlayerProvider;
        
        [SerializeField] private Animator trackAnimator;
        [SerializeField] private Animator bidAnimator;

        [SerializeField] private SliderText sliderText;

        private IronBaseMatch ironMatch;

        /// <summary>
        /// Last phase that opened the dialog; only ever assigned 1, so Update reopens on entering
        /// phase 1 and, while it stays 1, on track changes.
        /// </summary>
        private int selectionPhase;

        /// <summary>
        /// Requested visibility, set by onShow/onHide; Update calls onHide on most frames, so it
        /// stays true only long enough for the expand check that follows.
        /// </summary>
        private bool baseShow;

        /// <summary>
        /// Whether the expand animation is on; it lags baseShow so the dialog collapses only once
        /// the phase has left bidding.
        /// </summary>
        private bool isActuallyShown;

        /// <summary>
        /// Track being bid on, or null; it selects the layout in populateDialog and
        /// delayedBidResults.
        /// </summary>
        private Tracks? bidTrack;
        
        #endregion
        
        #region Unity Methods

        private void Awake()
        {
            // Keeps animator parameters across disable and enable, so the chosen track and
            // bid-placed state are not reset when the object is deactivated.
            trackAnimator.keepAnimatorControllerStateOnDisable = true;
            bidAnimator.keepAnimatorControllerStateOnDisable = true;
        }

        private void Start()
        {
            Finder.TryFind(out ironMatch);

            // Tutorial scenario only: slider changes drive gesture hints.
            if (ironMatch.GetScenarioKey() == "Tutorial01")
                bidSlider.onValueChanged.AddListener(Event_TutorialBidValueChanged);
        }

        private void OnDestroy()
        {
            // Same check as Start, so the listener removed is the one that was added.
            if (ironMatch.GetScenarioKey() == "Tutorial01")
                bidSlider.onValueChanged.RemoveListener(Event_TutorialBidValueChanged);
        }

        private void Update()
        {
            // Both values are polled every frame from the playmat's animation entities.
            var currentTrack = ironMatch.MatchData.AnimationEntities.Playmat
                .GetAttribute<Tracks?>(IronAttributes.CurrentlyBiddingOnTrack).Value;
            var selectionPhaseValue = ironMatch.MatchData.AnimationEntities.Playmat
                .GetAttribute(IronAttributes.SelectionPhase).Value;
            var openOnBiddingPhase = selectionPhaseValue == 1;
            // Example: the phase goes from 0 to 1 with Fiefdom current; selectionPhase becomes 1,
            // onShow sets baseShow, and the check below expands the dialog and starts
            // delayedPopulate. On the next frame this test fails, onHide runs, and the dialog
            // stays expanded because the phase is still 1.
            if (selectionPhase != selectionPhaseValue && openOnBiddingPhase)
            {
                selectionPhase = selectionPhaseValue.Value;
                onShow();
            }
            else
            {
                // Runs on every frame except one where the phase has just switched to 1.
                onHide();
            }
            
            // Moving to another track while the phase stays 1 (e.g. IronThrone to Fiefdom)
            // requests a show again.
            if (bidTrack != currentTrack && selectionPhase == 1)
            {
                bidTrack = currentTrack;
                if (!baseShow)
                    onShow();
            }

            if (!isActuallyShown)
            {
                // Expanding needs both a show request this frame and the bidding phase; population
                // is deferred one frame.
                if (baseShow && openOnBiddingPhase)
                {
                    isActuallyShown = true;
                    expandAnimator.SetBool(EXPAND_HASH, true);
                    StartCoroutine(delayedPopulate());
                }
            }
            else if (!baseShow && !openOnBiddingPhase)
            {
                // Reached only when there is no show request and the phase has left bidding; -1
                // clears the track layout.
                isActuallyShown = false;
                expandAnimator.SetBool(EXPAND_HASH, false); 
                trackAnimator.SetInteger(TRACK_HASH, -1);
            }
        }

        #endregion

        protected override void onShow()
        {
            baseShow = true;

            // The player count is refreshed on every show so the track layout fits the match.
            setPlayerCount();
            
            if (isActuallyShown)
                populateDialog(); // This is only if the dialog has managed to hide & show without un-rendering

            // Any VisualElements listed in the local player's HiddenElements attribute count as
            // hidden.
            var hiddenElements = (ReadOnlyAttribute<List<VisualElements>>)Finder.FindOrThrow<IronBaseMatch>()
                .GetLocalPlayerEntity().GetAttribute(IronAttributes.HiddenElements.Key);
            var ironThroneVisible = hiddenElements.Value?.Contains(VisualElements.IronThrone);
            // Despite its name, this tests for KingsCourt and feeds KINGS_COURT_HASH; a null list
            // leaves both flags false.
            var fiefdomVisible = hiddenElements.Value?.Contains(VisualElements.KingsCourt);
            
            // if true, hidden 
            trackAnimator.SetBool(IRON_THRONE_HASH, ironThroneVisible.HasValue && ironThroneVisible.Value);
            trackAnimator.SetBool(KINGS_COURT_HASH, fiefdomVisible.HasValue && fiefdomVisible.Value);
        }

        private void setPlayerCount()
        {
            var playerCount = ironMatch.MatchData.AnimationEntities.AllPlayers().Count;
            trackAnimator.SetInteger(Players, playerCount);
        }

        protected override void onHide()
        {
            baseShow = false;
        }

        /// <summary>
        /// Started from Update only on the frame the dialog expands.
        /// </summary>
        private IEnumerator delayedPopulate()
        {
            // Need to delay to allow for other selection dialogs to fade out
            yield return null;
            populateDialog();
        }

        private void populateDialog()
        {
            var localPlayer = ironMatch.GetLocalPlayerEntity();

            // Set before dispatching, so renderers bound to the provider show the local player.
            localPlayerProvider.Data = localPlayer;

            // Other node types leave the dialog contents untouched.
            switch (selectionNode)
            {
                case IntChoiceRequiredNode intChoiceRequiredNode:
                    populateDialog(intChoiceRequiredNode);
                    break;
                case ReorderTargetsRequiredNode reorderTargetsRequiredNode:
                    populateDialog(reorderTargetsRequiredNode);
                    break;
            }
            
            // Needed for when we move from one kings court route selection to the next
            if (selectionNode == null)
            {
                // A null or negative BidAmount counts as no bid placed, so the slider text is left
                // as it was.
                var currentBid = localPlayer.GetAttribute(IronAttributes.BidAmount);
                if (currentBid.Value is { } amount && amount >= 0)
                {
                    sliderText.HideMaxValue();
                    sliderText.UpdateSliderValue(amount);
                    bidAnimator.SetBool(BID_PLACED_HASH, true);
                }
            }
        }

        private void populateDialog(IntChoiceRequiredNode intChoiceRequiredNode)
        {
            // The slider spans the node's allowed range and starts at its minimum.
            bidSlider.minValue = intChoiceRequiredNode.MinAmount;
            bidSlider.maxValue = intChoiceRequiredNode.MaxAmount;
            bidSlider.value = intChoiceRequiredNode.MinAmount;
            
            sliderText.ShowMaxValue();
            // Returns the bid animator to the bid-entry state and shows the max value again.
            bidAnimator.SetBool(BID_PLACED_HASH, false);

            // Populate players order
            List<EntityComponent> allPlayers = new List<EntityComponent>(matchData.AnimationEntities.AllPlayers());

            // A null bidTrack matches no case, so the title and track renderers keep their
            // previous contents.
            switch (bidTrack)
            {
                case Tracks.IronThrone:
                    trackAnimator.SetInteger(TRACK_HASH, 1);
                    trackTitle.text = Canis.utils.localization.L.LT("bid.ironthrone");
                    ironThroneTrack.SetDisplayedPlayers(new List<EntityComponent>());

                    break;
                case Tracks.Fiefdom:
                    // The tutorial shows the fiefdom bid with layout 1 instead of 2.
                    var track = ironMatch.GetScenarioKey() == "Tutorial01" ? 1 : 2;
                    
                    trackAnimator.SetInteger(TRACK_HASH, track);
                    trackTitle.text = Canis.utils.localization.L.LT("bid.fiefdom");
                    // Earlier tracks are filled in spot order; the track being bid on starts empty
                    // until results arrive.
                    allPlayers.Sort(sortPlayersByIronThrone);
                    ironThroneTrack.SetDisplayedPlayers(allPlayers);
                    fiefdomTrack.SetDisplayedPlayers(new List<EntityComponent>());

                    break;
                case Tracks.KingsCourt:
                    trackAnimator.SetInteger(TRACK_HASH, 3);
                    trackTitle.text = Canis.utils.localization.L.LT("bid.kingscourt");

                    // Both earlier tracks are shown, each sorted by its own spot before being
                    // handed to its renderer.
                    allPlayers.Sort(sortPlayersByIronThrone);
                    ironThroneTrack.SetDisplayedPlayers(allPlayers);
                    allPlayers.Sort(sortPlayersByFiefdom);
                    fiefdomTrack.SetDisplayedPlayers(allPlayers);
                    kingsCourtTrack.SetDisplayedPlayers(new List<EntityComponent>());

                    break;
            }

            // Force end this turn when 0 -> All in
            if (intChoiceRequiredNode.MaxAmount <= 0)
            {
                // Example: MaxAmount 0 with MinAmount 0 leaves the slider at 0, so 0 is submitted
                // at once without waiting for input.
                foreach (var playerRenderer in playerRenderers)
                    playerRenderer.SetMaxBidText();
                
                Event_SubmitBid();
            }
        }

        private void populateDialog(ReorderTargetsRequiredNode reorderTargetsRequiredNode)
        {
            // Throws for a Kind whose suffix names none of the three tracks.
            Tracks track = getTrackFromKind(reorderTargetsRequiredNode.Kind);

            var allPlayers = new List<EntityComponent>(matchData.AnimationEntities.AllPlayers());
            // Bids are already in, so the dialog stays in the bid-placed state while only the tie
            // order is chosen.
            bidAnimator.SetBool(BID_PLACED_HASH, true);

            switch (track)
            {
                case Tracks.IronThrone:
                    trackAnimator.SetInteger(TRACK_HASH, 1);
                    trackTitle.text = Canis.utils.localization.L.LT("bid.ironthrone");
                    // The tied track gets the reorder node so its renderer can collect the player
                    // order; earlier tracks are laid out as for bidding.
                    ironThroneTrack.SetTieSelection(reorderTargetsRequiredNode);

                    break;
                case Tracks.Fiefdom:
                    // Unlike bid entry, the fiefdom tie-break always uses layout 2.
                    trackAnimator.SetInteger(TRACK_HASH, 2);
                    trackTitle.text = Canis.utils.localization.L.LT("bid.fiefdom");
                    allPlayers.Sort(sortPlayersByIronThrone);
                    ironThroneTrack.SetDisplayedPlayers(allPlayers);
                    fiefdomTrack.SetTieSelection(reorderTargetsRequiredNode);

                    break;
                case Tracks.KingsCourt:
                    trackAnimator.SetInteger(TRACK_HASH, 3);
                    trackTitle.text = Canis.utils.localization.L.LT("bid.kingscourt");

                    allPlayers.Sort(sortPlayersByIronThrone);
                    ironThroneTrack.SetDisplayedPlayers(allPlayers);
                    allPlayers.Sort(sortPlayersByFiefdom);
                    fiefdomTrack.SetDisplayedPlayers(allPlayers);
                    kingsCourtTrack.SetTieSelection(reorderTargetsRequiredNode);

                    break;
            }
        }
        
        #region Event Handlers

        public void Event_SubmitBid()
        {
            // Only integer-choice nodes accept a bid; any other node makes this a no-op.
            if (selectionNode is IntChoiceRequiredNode intChoice)
            {
                // The slider's float is rounded to the nearest int, e.g. 2.6 submits 3.
                intChoice.Select(Mathf.RoundToInt(bidSlider.value));
                
                // The bid-placed animation runs only once the root can advance; the max value is
                // hidden either way.
                if (intChoice.MayAdvance)
                {
                    intChoice.Root.Advance();
                    bidAnimator.SetBool(BID_PLACED_HASH, true);
                }
                
                sliderText.HideMaxValue();
            }
        }

        public void Event_TutorialBidValueChanged(float value)
        {
            // The children of the local player's PowerPool child are counted and compared with the
            // truncated slider value.
            var searchStatus = ironMatch.GetLocalPlayerEntity().GetChildByName("PowerPool");
            var handCount = searchStatus.Children.Count;

            var gestureHintManager = Finder.FindOrThrow<GestureHintManager>();
            // Example: four PowerPool children and a slider at 4 show the submit gesture; any
            // other value shows the fiefdom-bid gesture.
            if ((int)value == handCount)
            {
                gestureHintManager.Clear();
                gestureHintManager.ShowGesture(GestureKey.BidSubmit, true);
            }
            else
            {
                gestureHintManager.ClearSelection();
                gestureHintManager.ShowGesture(GestureKey.BidFiefdom, false);
            }            
        }

        #endregion

        #region Net Event Handlers

        private IEnumerator delayedBidResults(BiddingResolutionEffect biddingResolutionEffect)
        {
            // Waits one frame before reading results, as delayedPopulate does.
            yield return null;

            var scroll = -1;
            foreach (var playerRenderer in playerRenderers)
            {
                // A matching house reveals its amount on this renderer; non-matching houses are
                // checked against the local house until its amount is found for the slider text.
                foreach (var house in biddingResolutionEffect.orderedHouses)
                {
                    if (playerRenderer.House == house.FamilyHouse)
                    {
                        playerRenderer.RevealBid(house.Amount);
                        break;
                    }
                    else if (scroll < 0)
                    {
                        var localHouse = localPlayerProvider.Data
                            .GetOne<EntityComponent>()
                            .GetAttribute<FamilyHouses?>(IronAttributes.House).Value;

                        if (house.FamilyHouse == localHouse)
                            scroll = house.Amount;
                    }
                }
            }
            
            // The slider text is updated only if the local house was found with a non-negative
            // amount.
            if (scroll >= 0)
            {
                sliderText.HideMaxValue();
                sliderText.UpdateSliderValue(scroll);
            }

            var players = new List<EntityComponent>(Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.AllPlayers());
            // Sorted by descending bid; a missing bid becomes int.MaxValue and sorts first.
            players.Sort(sortPlayersByBid);
            
            List<List<EntityID>> values = new List<List<EntityID>>();
            int last = 0;
            bool hasTies = false;
            foreach (var player in players)
            {
                var bid = player.GetAttribute(IronAttributes.BidAmount).Value ?? int.MaxValue;

                // Adjacent equal bids share a group, e.g. bids 5, 3, 3, 0 give [[A], [B, C], [D]]
                // with hasTies true; the first player always opens a group whatever last holds.
                if (values.Count == 0 || bid != last)
                {
                    values.Add(new List<EntityID>{player.EntityID});
                    last = bid;
                }
                else
                {
                    values[values.Count - 1].Add(player.EntityID);
                    hasTies = true;
                }
            }


            // With any tie the grouped values go to DisplayTies; otherwise the plain bid order is
            // shown.
            switch (bidTrack)
            {
                case Tracks.IronThrone:
                    trackAnimator.SetInteger(TRACK_HASH, 1);
                    if (hasTies)
                        ironThroneTrack.DisplayTies(values);
                    else
                        ironThroneTrack.SetDisplayedPlayers(players);


                    break;
                case Tracks.Fiefdom:
                    var track = ironMatch.GetScenarioKey() == "Tutorial01" ? 1 : 2;

                    trackAnimator.SetInteger(TRACK_HASH, track);
                    if (hasTies)
                        fiefdomTrack.DisplayTies(values);
                    else 
                        fiefdomTrack.SetDisplayedPlayers(players);

                    break;
                case Tracks.KingsCourt:
                    trackAnimator.SetInteger(TRACK_HASH, 3);
                    if (hasTies)
                        kingsCourtTrack.DisplayTies(values);
                    else
                        kingsCourtTrack.SetDisplayedPlayers(players);

                    break;
            }
        }

        public void SetBidResults(BiddingResolutionEffect biddingResolutionEffect)
        {
            // Defers result display through delayedBidResults.
            StartCoroutine(delayedBidResults(biddingResolutionEffect));
        }

        #endregion

        #region Utility
        
        /// <summary>
        /// Only the suffix of kind is tested, in this order.
        /// </summary>
        private static Tracks getTrackFromKind(string kind)
        {
            if (kind.EndsWith("IronThrone"))
                return Tracks.IronThrone;
            if (kind.EndsWith("Fiefdom"))
                return Tracks.Fiefdom;
            if (kind.EndsWith("KingsCourt")) 
                return Tracks.KingsCourt;
            throw new System.InvalidOperationException("Unhandled Kind " + kind);
        }

        /// <summary>
        /// Ascending by spot, so spot 1 comes first and players without a spot come last.
        /// </summary>
        private static int sortPlayersByIronThrone(EntityComponent left, EntityComponent right) 
            => (left.GetAttribute(IronAttributes.IronThroneSpot).Value ?? int.MaxValue) - (right.GetAttribute(IronAttributes.IronThroneSpot).Value ?? int.MaxValue);
        
        private static int sortPlayersByFiefdom(EntityComponent left, EntityComponent right) 
            => (left.GetAttribute(IronAttributes.FiefdomSpot).Value ?? int.MaxValue) - (right.GetAttribute(IronAttributes.FiefdomSpot).Value ?? int.MaxValue);

        /// <summary>
        /// Same ascending order, using KingsCourtSpot.
        /// </summary>
        private static int sortPlayersByKingsCourt(EntityComponent left, EntityComponent right) 
            => (left.GetAttribute(IronAttributes.KingsCourtSpot).Value ?? int.MaxValue) - (right.GetAttribute(IronAttributes.KingsCourtSpot).Value ?? int.MaxValue);
        
        private static int sortPlayersByBid(EntityComponent left, EntityComponent right)
        {
            var leftValue = left.GetAttribute(IronAttributes.BidAmount).Value ?? int.MaxValue;
            var rightValue = right.GetAttribute(IronAttributes.BidAmount).Value ?? int.MaxValue;
            // Subtracting left from right gives descending order, e.g. bids 2 and 5 return 3,
            // placing the 5 first.
            return rightValue - leftValue;
        }
        
        #endregion
    }
}
