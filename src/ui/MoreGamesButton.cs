/*
 * Opens a fixed online store search page in the default browser when its click event fires.
 */
using UnityEngine;
using UnityEngine.Events;

namespace iron.ui
{
	public class MoreGamesButton : MonoBehaviour
	{
		#pragma warning disable 0649

		[SerializeField]
		private UnityEvent onClick;

		#pragma warning restore 0649
		public void Event_OnClick()
		{
			Application.OpenURL("https://www.gog.com/games?query=asmodee&order=desc:score&showDLCs=true");
		}
	}
}
