/*
 * Plays a presentation animation for one entity and can hold the calling coroutine until the
 * animation signals back. Present activates the object, waits one frame and then waits for any
 * earlier presentation to finish. It then binds the entity and sets the chosen animator bool. If
 * block is set, it waits until Event_Unblock clears blocking. Event_EndPresent clears the bool and
 * waits for Event_Unblock again. The shared playing and blocking flags run presentations one after
 * another.
 */
using System.Collections;
using solnerex.core.data.composition;
using solnerex.core.match;
using TMPro;
using UnityEngine;

namespace iron.match.animation
{
	public class PresentEntity : MonoBehaviour
	{
		[SerializeField] private SubscriptionProvider subscriptionProvider;
		[SerializeField] protected Animator animator;

		private static readonly int PRESENT_HASH = Animator.StringToHash("Present");
		private static readonly int TIE_BREAK_HASH = Animator.StringToHash("TieBreak");
		private static readonly int HOUSE_REVEALED_HASH = Animator.StringToHash("HouseRevealed");

		[SerializeField] private TMP_Text tieBreakerText;
		
		private int animationHash;

		private bool playing;
		private bool blocking;

		public IEnumerator Present(EntityComponent entityComponent, bool block)
		{
			return Present(entityComponent, block, PRESENT_HASH);
		}

		public IEnumerator Present(EntityComponent entityComponent, bool block, int animationHash, 
			bool isTiebreak = false)
		{
			// The animator keeps its bools through deactivation, so an interrupted presentation
			// resumes in the same state.
			animator.keepAnimatorControllerStateOnDisable = true;
			gameObject.SetActive(true);
			// Waiting one frame lets the newly activated object run its enable step before the
			// playing check.
			yield return null;
			while (playing) yield return null;
			
			subscriptionProvider.Data = entityComponent;
			this.animationHash = animationHash;
			playing = true;
			blocking = block;

			if (isTiebreak) animator.SetBool(TIE_BREAK_HASH, true);
			animator.SetBool(animationHash, true);

			while (blocking) yield return null;
			playing = false;
		}

		public IEnumerator Event_EndPresent()
		{
			// An animationHash of 0 means no Present has set one yet, so there is nothing to end.
			if (animationHash == 0)
				yield break;

			// A bool that is already false means the presentation has already ended, so the
			// coroutine returns instead of waiting.
			if (animator.GetBool(animationHash) == false)
				yield break;

			// blocking is raised before the bool is cleared, and the wait ends only when
			// Event_Unblock runs.
			blocking = true;
			animator.SetBool(animationHash, false);
			while (blocking) yield return null;
		}

		public void RevealHouse(string tieBreakingText)
		{
			if (!string.IsNullOrEmpty(tieBreakingText))
			{
				animator.SetBool(HOUSE_REVEALED_HASH, true);
				tieBreakerText.text = tieBreakingText;
			}
		}
		
		public void Event_Unblock()
		{
			blocking = false;
		}
	}
}
