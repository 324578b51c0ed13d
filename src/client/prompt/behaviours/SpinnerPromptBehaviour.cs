/*
 * Sets up a spinner prompt. It reports through onTextShown whether any title or message text is
 * present, and decides when the prompt counts as displayed.
 */
using SOLNEREX.IronCanis.Utils;
using iron.client.prompt.prompts;
using solnerex.core;
using solnerex.core.ui.prompt.behaviours;
using UnityEngine;
using UnityEngine.Events;

namespace iron.client.prompt.behaviours
{
	public class SpinnerPromptBehaviour : PromptBehaviour<Spinner>
	{
		[SerializeField] private UnityEventBool onTextShown;

		protected override void initialize()
		{
			base.initialize();

			// Example: a null title and a message whose DisplayText is empty give false.
			bool hasText = (Prompt.ShownTitle != null && !string.IsNullOrEmpty(Prompt.ShownTitle.DisplayText)) ||
							(Prompt.ShownMessage != null && !string.IsNullOrEmpty(Prompt.ShownMessage.DisplayText));
			onTextShown.Invoke(hasText);

			PromptAnims anim = GetComponent<PromptAnims>();
			// Without an open animation nothing would set HasDisplayed later, so it is set here.
			if (anim == null || anim.OpenAnimation == null)
			{
				Prompt.HasDisplayed = true;
			}
		}

		/// <summary>
		/// Sets HasDisplayed for the case where an open animation is present.
		/// </summary>
		void UnblockAnimation()
		{
			Prompt.HasDisplayed = true;
		}
	}
}
