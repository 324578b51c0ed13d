/*
 * Shows one opponent's bid for a fixed house: a hidden "?/max" while bidding, then the revealed
 * number. Start finds the player entity with that house and deactivates the object when there is
 * none or it is the local player's house; otherwise Start and OnEnable put it into the bidding
 * state. Update watches the IsSelecting attribute to return to the hidden max text when the player
 * stops selecting, and to reset when they start any selection other than the tie break.
 */
using System.Linq;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using iron.match.selection;
using iron.match.selection.nodes;
using iron.util;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using IronCanis.data.attributes;

namespace iron.match.selection.dialog
{
    public class BidOnTrackPlayerRenderer : MonoBehaviour
    {
        [SerializeField]
        private Animator playerAnimator;
        private readonly int BIDDING = Animator.StringToHash("BidLocked");
        private readonly int BID_REVEALED = Animator.StringToHash("BidReveal");
        [SerializeField]
        private TMP_Text bidText;
        [SerializeField]
        private TMP_Text bidRevealText;

        [SerializeField]
        private FamilyHouses house;

        /// <summary>
        /// Null until Start finds the player, which keeps OnEnable from resetting before Start.
        /// </summary>
        protected EntityComponent playerEntity;

        private FamilyHouses localPlayerHouse;
        private bool wasSelecting;

        /// <summary>
        /// Selection ID during which revealed bids stay visible instead of being reset.
        /// </summary>
        private const string BreakTies = "IronCanis.match.actions.OpponentBreakTies";

        public AccountID AccountID => playerEntity?.OwningPlayerID;

        public FamilyHouses House => house;

        private void Start()
        {
            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();

            playerEntity = match.MatchData.AnimationEntities.AllPlayers()
                .FirstOrDefault(x => x.GetAttribute(IronAttributes.House).Value == house);
            // A missing house value becomes 0.
            localPlayerHouse = match.GetLocalPlayerEntity().GetAttribute(IronAttributes.House).Value ?? 0;

            if (shouldBeHidden())
            {
                gameObject.SetActive(false);
                return;
            }

            reset();
        }

        private void OnEnable()
        {
            if (playerEntity != null)
            {
                reset();
            }
        }

        public void SetMaxBidText()
        {
            if (playerEntity == null)
            {
                return;
            }

            // The maximum is the number of PowerPool children; with 5 the text reads "?/5".
            int max = playerEntity.GetChildByName("PowerPool").Children.Count;
            bidText.text = $"?/{max}";
        }

        protected virtual bool shouldBeHidden()
        {
            return playerEntity == null || house == localPlayerHouse;
        }

        protected void Update()
        {
            // wasSelecting true means a selection is awaited to end; an empty IsSelecting then
            // shows the max text and clears the flag.
            if (wasSelecting && playerEntity.GetAttribute(IronAttributes.IsSelecting).Value == LocalizableText.Empty)
            {
                SetMaxBidText();
                wasSelecting = false;
            }
            else if (!wasSelecting && playerEntity.GetAttribute(IronAttributes.IsSelecting).Value != LocalizableText.Empty)
            {
                // Any new selection except the tie break returns to the bidding state, and reset
                // sets wasSelecting again.
                if (playerEntity.GetAttribute(IronAttributes.IsSelecting).Value?.ID != BreakTies)
                {
                    reset();
                }
            }
        }

        protected void reset()
        {
            wasSelecting = true;
            SetMaxBidText();
            playerAnimator.SetBool(BID_REVEALED, false);
            playerAnimator.SetBool(BIDDING, true);
        }

        public void RevealBid(int bidAmount)
        {
            // Clearing the flag lets Update reset when the next non-tie-break selection starts.
            wasSelecting = false;
            bidRevealText.text = bidAmount.ToString();
            playerAnimator.SetBool(BID_REVEALED, true);
            playerAnimator.SetBool(BIDDING, false);
        }
    }
}
