/*
 * Displays a localized tip in a panel and feeds an animator the display mode and whether the match
 * is a campaign. Awake sets Platform to 1 for the wide display mode and 0 otherwise. Start runs as
 * a coroutine that waits frame by frame until the match reports it is initialized, and only then
 * reads IsCampaign.
 */
using AsmodeeNet.Foundation;
using Canis;
using Canis.prefs;
using Canis.utils;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.commands;
using gamelib.match.commands;
using IronCanis.data.command;
using IronCanis.data.command.prompt;
using IronCanis.data.setup;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace iron.match.helperTips
{
    public class HelperTips : MonoBehaviour
    {
		[SerializeField]
		private GameObject tipInfo = null;

		[SerializeField]
		private TMP_Text tipText = null;

		[SerializeField]
		private string delimiter;
		
		[SerializeField]
		private Animator anim = null;
		
		private readonly int PLATFORM_HASH = Animator.StringToHash("Platform");
		private readonly int CHALLENGE_MODE_HASH = Animator.StringToHash("ChallengeGame");

        public void Awake()
        {
			int device = AsmodeeNet.Foundation.CoreApplication.Instance.Preferences.InterfaceDisplayMode == AsmodeeNet.Foundation.Preferences.DisplayMode.WIDE ? 1 : 0;
			
			anim.SetInteger(PLATFORM_HASH, device);
        }
		
		private IEnumerator Start()
        {
			var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
			// Yielding null resumes on the next frame, so the loop polls without blocking for as
			// long as Initialized returns false.
			while (!ironMatch.Initialized())
            {
				yield return null;
            }

			// This component only ever sets ChallengeGame to true and never clears it.
			if (ironMatch.Match.IsCampaign)
            {
				anim.SetBool(CHALLENGE_MODE_HASH, true);
            }
        }

        public void ShowTip(string key, string secondaryKey)
        {
            string localizedTip = L.LT(key);

            // With keys a and b, the text becomes LT(a) + delimiter + LT(b). A null or empty
            // secondary key shows the first text alone.
            if (!string.IsNullOrEmpty(secondaryKey))
			{
				localizedTip += delimiter + L.LT(secondaryKey);
			}
			
			tipText.text = localizedTip;
			tipInfo.SetActive(true);
        }

        public void HideTip()
		{
			tipInfo.SetActive(false);
			tipText.text = string.Empty;
		}

	}
}
