/*
 * Moves a canvas group's alpha from its current value to 1 or 0 in a straight line, one step per
 * frame, and ends exactly on the target.
 */
using System.Collections;
using solnerex.core.commands;
using UnityEngine;

namespace solnerex.core.ui.ugui.commands
{
	/// <summary>
	/// Fades a canvas group's alpha in or out over the given seconds.
	/// </summary>
	public class FadeCanvasGroup : Command
	{
		public enum FadeTypes
		{
			In,
			Out
		}

		private readonly CanvasGroup group;
		private readonly FadeTypes fadeType;
		private readonly float seconds;

		public FadeCanvasGroup(CanvasGroup group, FadeTypes fadeType, float seconds)
		{
			this.group = group;
			this.fadeType = fadeType;
			this.seconds = seconds;
		}

		protected override IEnumerator execute()
		{
			float target = fadeType == FadeTypes.In ? 1f : 0f;
			float start = group.alpha;
			float startTime = Time.time;
			while (Time.time < startTime + seconds)
			{
				// Halfway through fading in from 0.2, alpha is 0.6. With zero seconds the loop is
				// skipped and the target is set at once.
				group.alpha = Mathf.Lerp(start, target, (Time.time - startTime) / seconds);
				yield return null;
			}
			group.alpha = target;
		}
	}
}
