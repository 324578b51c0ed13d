/*
 * Opens the inspector-set support URL when a UI event calls Event_OpenSupportPage.
 */
using UnityEngine;

namespace iron.asmodee
{
	public class AsmodeeSupportButton : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private string supportUrl;
		
		public void Event_OpenSupportPage()
		{
			Application.OpenURL(this.supportUrl);
		}
	}
}
