/*
 * Shows a newly drawn card by entity id: it binds the card, sets Animating and turns on Visible.
 * Animating stays true until Event_AnimationComplete clears it.
 */
using solnerex.core;
using solnerex.core.match;
using UnityEngine;

namespace iron.match.animation
{
	public class ObjectivePresentNewCard : MonoBehaviour
	{
		public bool Animating { get; private set; }
	
		[SerializeField] private Animator animator;
		[SerializeField] private SubscriptionProvider cardProvider;
	
		private static readonly int Visible = Animator.StringToHash("Visible");

		public void Show(Canis.utils.ids.EntityID cardID)
		{
			var matchData = Finder.FindOrThrow<IronBaseMatch>().MatchData;
			var card = matchData.AnimationEntities[cardID];
			cardProvider.Data = card;
			// Animating is set true before the animator starts, so a poll in the same frame
			// already sees it busy.
			Animating = true;
			animator.SetBool(Visible, true);
		}

		public void Event_AnimationComplete()
		{
			Animating = false;
		}
	}
}
