/*
 * Shows a tip through the nearest HelperTips above it when an event passes true. On disable, it
 * hides the tip only if this toggle showed it.
 */
using Canis.utils;
using UnityEngine;

namespace iron.match.helperTips
{
	public class ShowHelperTipToggle : MonoBehaviour
    {
		[SerializeField]
		private string key = null;

		[SerializeField]
		private string secondaryKey = null; //not required
		
		HelperTips helperTips;
		bool showing = false;

		public void Event_ShowTip(bool value)
		{
			// A false value does nothing; hiding happens only in OnDisable.
			if (value)
			{
				helperTips = helperTips ?? GetComponentInParent<HelperTips>();
				helperTips.ShowTip(key, secondaryKey);
				showing = true;
			}
		}

		private void OnDisable()
		{
			if (showing)
			{
				helperTips.HideTip();
				showing = false;
			}
		}
	}
}
