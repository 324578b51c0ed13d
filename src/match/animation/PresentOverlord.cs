/*
 * Sends wildling presentations to one of two presenters: one for the wildling card and one for the
 * attack result. It remembers which presenter was started last so EndSelection can end that one.
 * PresentTiebreak fills the winning bidder slot and reveals the tie-break house on the result
 * presenter. The Present methods return coroutines that have not started, so the caller has to run
 * them.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.networking.messages.effect;
using UnityEngine;

namespace iron.match.animation
{
	public class PresentOverlord : MonoBehaviour
	{
		[SerializeField] private PresentWildlingCard wildlingCardPresent;
		[SerializeField] private PresentWildlingCard attackResolutionPresent;
		
		private PresentWildlingCard currentCardPresent;

		public IEnumerator PresentWildlingCard(EntityComponent entityComponent, bool block)
		{
			currentCardPresent = wildlingCardPresent;
			// The presenter is recorded before its coroutine is returned, so EndSelection can
			// target it even before the coroutine starts.
			return wildlingCardPresent.Present(entityComponent, block);
		}

		public IEnumerator PresentWildlingAttackResolution(WildlingResolutionEffect resolutionEffect)
		{
			currentCardPresent = attackResolutionPresent;
			// The animation is chosen by the outcome: NightsWatchVictory when the Night's Watch
			// won, WildlingVictory otherwise.
			var animHash = resolutionEffect.nightsWatchWon ? 
				Animator.StringToHash("NightsWatchVictory") : 
				Animator.StringToHash("WildlingVictory");
			var modelData = Finder.FindOrThrow<IronBaseMatch>().MatchData;
			var card = modelData.AnimationEntities.All[resolutionEffect.wildlingCard];
			
			// block is false, so this returns once the animation has started and does not wait for
			// Event_Unblock.
			return attackResolutionPresent.Present(card, false, animHash, 
				resolutionEffect.isTiebreak);
		}

		public void PresentTiebreak(WildlingTiebreakEffect tiebreakEffect)
		{
			// With no chosen player, no bidder slot changes and no house is revealed.
			if (tiebreakEffect.chosenPlayer != null)
			{
				var matchData = Finder.FindOrThrow<IronBaseMatch>().MatchData;
				var highestBidder = matchData.AnimationEntities
					.GetPlayerByAccount(tiebreakEffect.chosenPlayer);

				// The same chosen player goes into the highest-bidder slot when the Night's Watch
				// won and into the lowest-bidder slot otherwise.
				if (tiebreakEffect.nightsWatchWon)
				{
					attackResolutionPresent.SetHighestBidder(highestBidder);
				}
				else
				{
					attackResolutionPresent.SetLowestBidder(highestBidder);
				}
				attackResolutionPresent.RevealHouse(tiebreakEffect.tieBreakingText);
			}
		}

		public IEnumerator EndWildlingAttackResolution()
		{
			// Steps the end coroutine and forwards each value it yields, so the caller waits
			// exactly as long as it does.
			var present = attackResolutionPresent.Event_EndPresent();
			while (present.MoveNext()) yield return present.Current;
		}
		
        public void EndSelection()
        {
            if (currentCardPresent != null)
            {
                Debug.LogError("end selection for " + currentCardPresent.name);
                currentCardPresent.Event_EndPresent().Execute();
                // Cleared so that a second call does nothing until another presentation starts.
                currentCardPresent = null;
            }
        }
	}
}
