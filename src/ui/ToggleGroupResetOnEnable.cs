/*
 * Each time it is enabled, makes this toggle the one switched on in its group, clearing the others
 * first when the group allows all off. It does nothing if the toggle had no group at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace iron.ui
{
	[RequireComponent(typeof(Toggle))]
	public class ToggleGroupResetOnEnable : MonoBehaviour
	{
		private ToggleGroup toggleGroup;
		private Toggle toggle;

		void Awake()
		{
            toggle = GetComponent<Toggle>();
            toggleGroup = toggle.group;
		}

		void OnEnable()
		{
			if (toggleGroup == null)
			{
				return;
			}

			if (toggleGroup.allowSwitchOff)
			{
				toggleGroup.SetAllTogglesOff();
			}

			if (toggle != null)
			{
				toggle.isOn = true;
			}
		}
	}
}
