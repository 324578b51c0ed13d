using UnityEngine;
using UnityEngine.UI;

namespace iron.match.ui
{
	/// <summary>
	/// Disabling a toggle does not fire the OnValueChanged and all the logic that is usually attached to it.
	/// This causes problems when reenabling the game object after registering the OnValueChanged in OnEnable.
	/// This behaviour sets the toggle to Off when on disable is called, to make sure the OnValueChanged is fired.
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class ResetToggleOnDisable : MonoBehaviour
	{
		[SerializeField]
		private Toggle toggle;
		
		private void OnDisable()
		{
			// Setting isOn to false fires OnValueChanged only when it was on, so listeners see the
			// reset.
			toggle.isOn = false;
		}
	}
}
