using UnityEngine;
using TMPro;
using Canis.utils.localization;

namespace iron.client.prompt.behaviours
{
    /// <summary>
    /// Counts down from delayMax and picks choice 0 when time runs out.
    /// </summary>
    public class ResolutionConfirmPromptBehavior : GenericPromptBehaviour
    {
		/// <summary>
		/// The time delay in seconds that the player has to confirm their resolution mode settings change
		/// </summary>
		[SerializeField] float delayMax = 10f;

		private float curDelay;

		/// <summary>
		/// Text to display
		/// </summary>
		[SerializeField] TMP_Text text;

		void Start()
		{
			curDelay = delayMax;
		}

		void Update()
        {
			curDelay = Mathf.Clamp(curDelay - Time.deltaTime, 0, delayMax);
			// Ceil shows 10 until a full second passes, then 9, so the display never reaches 0
			// early.
			text.text = L.LT("settings.video.confirmOrRevert", Mathf.Ceil(curDelay));
			// The Resolved check stops Update from resolving again on later frames.
			if (curDelay <= 0f && !Prompt.Resolved)
            {
				Event_Resolve(0);
            }
        }
    }
}
