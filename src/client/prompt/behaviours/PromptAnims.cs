/*
 * Wraps two optional blocking animations as coroutines. A caller yields AnimateOpen or
 * AnimateClose to wait until the animation finishes, or to continue at once when none is assigned.
 */
using System.Collections;
using iron.animation;
using solnerex.core.ui.prompt.behaviours;
using iron.client.prompt.prompts;
using UnityEngine;

namespace iron.client.prompt.behaviours
{
	public class PromptAnims : PromptBehaviour
	{
		[SerializeField] private TriggeredBlockingAnimation openAnimation;
		[SerializeField] private TriggeredBlockingAnimation closeAnimation;

		public TriggeredBlockingAnimation OpenAnimation
		{
			get { return openAnimation; }
			set { openAnimation = value; }
		}

		public TriggeredBlockingAnimation CloseAnimation
		{
			get { return closeAnimation; }
			set { closeAnimation = value; }
		}

		public IEnumerator AnimateOpen()
		{
			// With no animation assigned, the coroutine ends immediately and the caller is not
			// held.
			if (openAnimation == null)
			{
				yield break;
			}
			// Yields whatever TriggerAndBlock returns, so the caller waits on it.
			yield return openAnimation.TriggerAndBlock();
		}

		public IEnumerator AnimateClose()
		{
			if (closeAnimation == null)
			{
				yield break;
			}
			yield return closeAnimation.TriggerAndBlock();
		}
	}
}
