/*
 * Drives a generic prompt. On initialize it passes the prompt data to the SubscriptionProvider on
 * the same GameObject and raises the PromptOn animator flag. Event_Resolve later runs the chosen
 * button's callback, lowers the flag and resolves the prompt with the same index.
 */
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using UnityEngine;
using solnerex.core.ui.prompt.behaviours;
using iron.prompt.commands;
using iron.prompt.data;

namespace iron.client.prompt.behaviours
{
	public class GenericPromptBehaviour : PromptBehaviour<GenericPrompt>
	{
		[SerializeField] private Animator animator;
		/// <summary>
		/// Hashed once so every SetBool call uses the integer id instead of the string.
		/// </summary>
		private static readonly int PromptOn = Animator.StringToHash("PromptOn");

		protected override void initialize()
		{
			// Requires a SubscriptionProvider on this GameObject.
			GetComponent<SubscriptionProvider>().Data = Prompt.PromptData;
			animator.SetBool(PromptOn, true);
		}

		public void Event_Resolve(int choice)
		{
			Prompt.PromptData.GetOne<GenericPromptData>().PromptButtons[choice].OnSelected.Invoke();
			animator.SetBool(PromptOn, false);
			Prompt.Resolve(choice);
		}

		private void setAnchor(AnchorPositions anchor)
		{
			if (anchor == AnchorPositions.Default || anchor != AnchorPositions.Right)
			{
				return;
			}
			var promptRectTransform = (RectTransform)transform;
			// Requires at least one child with a RectTransform. The child's pivot sits on its
			// right edge, so it extends leftward from the anchor.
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
