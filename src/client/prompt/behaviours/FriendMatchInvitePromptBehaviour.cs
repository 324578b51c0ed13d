/*
 * Runs an invite prompt that shows itself on start and resolves when a button calls Event_Resolve,
 * or on its own with choice 0 after 30 seconds. Both paths go through Event_Resolve, which cancels
 * the timer, runs the chosen button's callback, hides the prompt and resolves it.
 */
using System.Collections;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using UnityEngine;
using solnerex.core.ui.prompt.behaviours;
using iron.prompt.commands;
using iron.prompt.data;

namespace iron.client.prompt.behaviours
{
	public class FriendMatchInvitePromptBehaviour : PromptBehaviour<GenericPrompt>
	{
		[SerializeField] private Animator animator;
		private static readonly int PromptOn = Animator.StringToHash("PromptOn");
		/// <summary>
		/// Handle of the pending 30-second timer. It is cleared once stopped, so a manual choice
		/// keeps the timer from resolving the prompt a second time.
		/// </summary>
		private Coroutine autoDeclineRoutine;

		protected override void initialize()
		{
			GetComponent<SubscriptionProvider>().Data = Prompt.PromptData;
			animator.SetBool(PromptOn, true);
			autoDeclineRoutine = StartCoroutine(AutoDeclineAfterDelay());
		}

		public void Event_Resolve(int choice)
		{
			if (autoDeclineRoutine != null)
			{
				StopCoroutine(autoDeclineRoutine);
				autoDeclineRoutine = null;
			}
			// choice indexes PromptButtons, so with two buttons only 0 and 1 are valid. The button
			// callback runs before Prompt.Resolve.
			Prompt.PromptData.GetOne<GenericPromptData>().PromptButtons[choice].OnSelected.Invoke();
			animator.SetBool(PromptOn, false);
			Prompt.Resolve(choice);
		}

		private IEnumerator AutoDeclineAfterDelay()
		{
			yield return new WaitForSeconds(30f);
			Event_Resolve(0);
		}

		private void setAnchor(AnchorPositions anchor)
		{
			// Exits for every value except Right. For Right, the prompt and its first child are
			// pinned to the middle of the right edge.
			if (anchor == AnchorPositions.Default || anchor != AnchorPositions.Right)
			{
				return;
			}
			var promptRectTransform = (RectTransform)transform;
			var containerRectTransform = (RectTransform)transform.GetChild(0);
			promptRectTransform.anchorMin = new Vector2(1f, 0.5f);
			promptRectTransform.anchorMax = new Vector2(1f, 0.5f);
			promptRectTransform.anchoredPosition = Vector2.zero;
			containerRectTransform.anchorMin = new Vector2(1f, 0.5f);
			containerRectTransform.anchorMax = new Vector2(1f, 0.5f);
			containerRectTransform.pivot = new Vector2(1f, 0.5f);
			containerRectTransform.anchoredPosition = Vector2.zero;
		}
	}
}
