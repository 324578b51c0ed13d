/*
 * Shows the three Westeros phase cards of the model entity and controls their draw, present, swap
 * and hide animations. start finds the selection provider and the match, and caches the playmat's
 * selection-phase and active-card attributes; SetCardDraw and update read these, so start must run
 * first. SetCardDraw shows the cards when the active-card value is above -1, binds each slot and
 * presents the active one. update hides the cards while an offer is pending or a selection phase
 * is set. The animator's Platform value tracks the screen aspect while the component is enabled.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Utils.Device;
using Canis.utils;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.match.selection;
using IronCanis.data.attributes;
using Lotus.Util.Attributes;
using UnityEngine;
using UnityEngine.Events;

using RAttribute = Canis.attributes.ReadOnlyAttribute<Canis.utils.ids.EntityID>;

namespace iron.match.animation
{
	public class WesterosCards : VersionedSubscriber<EntityComponent>
	{
		/// <summary>
		/// Index 0, 1 and 2 in both arrays match phase cards one, two and three.
		/// </summary>
		[SerializeField] private SubscriptionProvider[] cardProviders;
		[SerializeField] private Animator allCardsAnimator;
		[SerializeField] private Animator[] cardAnimators;

		private readonly int DRAW_CARDS_HASH = Animator.StringToHash("DrawCards");
		private readonly int PRESENT_HASH = Animator.StringToHash("Present");
		private readonly int HIDE_HASH = Animator.StringToHash("Hide");
		private readonly int SWAP_CARD1_HASH = Animator.StringToHash("SwapCard1");
		private readonly int SWAP_CARD2_HASH = Animator.StringToHash("SwapCard2");
		private readonly int SWAP_CARD3_HASH = Animator.StringToHash("SwapCard3");
		private readonly int WILDLING_ICON_HASH = Animator.StringToHash("WildlingIcon");
		private readonly int PLATFORM_HASH = Animator.StringToHash("Platform");
		
		private RAttribute westerosCardOne;
		private RAttribute westerosCardTwo;
		private RAttribute westerosCardThree;
		private IronBaseMatch ironMatch;
        private SelectionProvider selectionProvider;
		private Canis.attributes.IAttribute<int?> selectionPhaseAttribute;
		private Canis.attributes.IAttribute<int?> activeWesterosCardAttribute;

		/// <summary>
		/// Set by SetCardDraw and read by update when it decides Hide.
		/// </summary>
		private bool isShown;
		private ulong cachedActiveWesterosVersion;
		/// <summary>
		/// Holds the last Hide value written, so the animator bool changes only when the result
		/// changes.
		/// </summary>
		private bool cachedHide;
		/// <summary>
		/// Set by SetCardDraw when the cards are shown and by WinterIsComingShuffle; cleared by
		/// WinterIsComingComplete or Event_AnimatingInComplete.
		/// </summary>
		private bool animatingIn;
		public bool IsAnimatingIn => animatingIn;

		private bool winterIsComing;
		/// <summary>
		/// Only layer 0 is checked; normalizedTime is in loops, so values below 1 mean the clip's
		/// first pass has not finished.
		/// </summary>
		public bool Animating => 
			allCardsAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;

		protected override void start()
		{
			// The provider stays null when none is found; update reads it only when isShown is
			// true.
			Finder.TryFind(out selectionProvider);

			// Without a match, both playmat attributes stay null.
			if (Finder.TryFind(out ironMatch))
			{
				selectionPhaseAttribute = ironMatch.MatchData.AnimationEntities.Playmat
					.GetAttribute(IronAttributes.SelectionPhase);

				activeWesterosCardAttribute = ironMatch.MatchData.AnimationEntities.Playmat
					.GetAttribute(IronAttributes.ActiveWesterosCard);
			}
			
			// start sets the platform once; later aspect changes come through the subscription
			// made in onEnable.
			updateAnimatorPlatform();
		}

		protected override void onEnable()
		{
			base.onEnable();

			// The handler is removed in onDisable, so a disabled component does not react to
			// aspect changes.
			CoreApplication.Instance.Preferences.AspectDidChange += updateAnimatorPlatform;
		}

		protected override void onDisable()
		{
			base.onDisable();
			
			CoreApplication.Instance.Preferences.AspectDidChange -= updateAnimatorPlatform;
		}

		private void updateAnimatorPlatform()
		{
			if (CoreApplication.Instance.Preferences.Is4By3)
			{
				// 2 stands for a 4:3 screen and 1 for any other aspect.
				allCardsAnimator.SetInteger(PLATFORM_HASH, 2);
			}
			else
			{
				allCardsAnimator.SetInteger(PLATFORM_HASH, 1);
			}
		}

		protected override void modelChanged()
		{
			// A new model gets its three phase-card attributes read again; the slots are bound
			// only by SetCardDraw or Advance.
			westerosCardOne = base.model.GetAttribute<Canis.utils.ids.EntityID>(IronAttributes.WesterosCardPhaseOne);
			westerosCardTwo = base.model.GetAttribute<Canis.utils.ids.EntityID>(IronAttributes.WesterosCardPhaseTwo);
			westerosCardThree = base.model.GetAttribute<Canis.utils.ids.EntityID>(IronAttributes.WesterosCardPhaseThree);

		}

		public void SetCardDraw()
		{
			// The value is a nullable int, so a null compares false and the cards stay hidden.
			isShown = activeWesterosCardAttribute.Value > -1;
			allCardsAnimator.SetBool(DRAW_CARDS_HASH,isShown);

			animatingIn = isShown;
			
			if (isShown)
			{
				// Active values 1 to 3 match slot index plus one; for example, value 2 binds all
				// three slots and sets Present to 2 for the second card.
				updateMiniCard(ironMatch, westerosCardOne.Value, 0, activeWesterosCardAttribute.Value == 1);
				updateMiniCard(ironMatch, westerosCardTwo.Value, 1, activeWesterosCardAttribute.Value == 2);
				updateMiniCard(ironMatch, westerosCardThree.Value, 2, activeWesterosCardAttribute.Value == 3);
			}
			else
				allCardsAnimator.SetInteger(PRESENT_HASH, -1);
		}

		override protected void dirtyUpdate()
		{
		}

		public void WinterIsComingShuffle(int slot)
		{
			// Only slots 1 to 3 start a swap, but animatingIn is set for any value.
			switch (slot)
			{
				case 1:
					allCardsAnimator.SetBool(SWAP_CARD1_HASH,true);
					break;
				case 2:
					allCardsAnimator.SetBool(SWAP_CARD2_HASH,true);
					break;
				case 3:
					allCardsAnimator.SetBool(SWAP_CARD3_HASH,true);
					break;
			}

			animatingIn = true;
		}

        /// <summary>
        /// Advance rebinds the slots without touching the animator; a null or empty id leaves the
        /// slot's earlier card bound.
        /// </summary>
        public void Advance()
        {
            hotSwapMiniCard(westerosCardOne.Value, 0);
            hotSwapMiniCard(westerosCardTwo.Value, 1);
            hotSwapMiniCard(westerosCardThree.Value, 2);
        }

		public void WinterIsComingComplete()
		{
			animatingIn = false;
		}

		protected override void update()
		{
			base.update();
			
			// Hides when the cards are shown and an offer is pending, or when the selection phase
			// is non-null and non-zero; for example, phase 0 with no offer shows the cards.
			var hide = (isShown && selectionProvider.CurrentOffer != null)
			           || (selectionPhaseAttribute.Value != null && selectionPhaseAttribute.Value.Value != 0);

			if (cachedHide != hide)
			{
				cachedHide = hide;
				allCardsAnimator.SetBool(HIDE_HASH, hide);
			}
			
		}

		/// <summary>
		/// Taken from the active-card attribute, so it is valid only after start has cached that
		/// attribute.
		/// </summary>
		protected override ulong version => activeWesterosCardAttribute.Version;

        private void hotSwapMiniCard(Canis.utils.ids.EntityID entityID, int slot)
        {
            // Slots with a null or empty id are skipped.
            if (entityID != null  && entityID != Canis.utils.ids.EntityID.Empty)
            {
                cardProviders[slot].Data = ironMatch.MatchData.AnimationEntities.All[entityID];
            } 
        }

		private void updateMiniCard(IronBaseMatch ironMatch, Canis.utils.ids.EntityID entityID,
			int slot, bool activeCard)
		{
			if (entityID != Canis.utils.ids.EntityID.Empty && entityID != null)
			{
				cardProviders[slot].Data = ironMatch.MatchData.AnimationEntities.All[entityID];
				if (activeCard)
				{
					// Present gets the 1-based slot number: slot 0 becomes 1.
					allCardsAnimator.SetInteger(PRESENT_HASH, slot + 1);
				}
			} 
		}

		public void HighlightWildlingIcon(Canis.utils.ids.EntityID entityId)
		{
			// Only the first slot whose id equals entityId gets its icon bool set; with no match
			// nothing changes, and ?. covers attributes not yet read.
			if (westerosCardOne?.Value == entityId)
				cardAnimators[0].SetBool(WILDLING_ICON_HASH, true);
			else if (westerosCardTwo?.Value == entityId)
				cardAnimators[1].SetBool(WILDLING_ICON_HASH, true);
			else if (westerosCardThree?.Value == entityId)
				cardAnimators[2].SetBool(WILDLING_ICON_HASH, true);
		}

		public void Event_AnimatingInComplete()
		{
			animatingIn = false;
		}
	}
}
