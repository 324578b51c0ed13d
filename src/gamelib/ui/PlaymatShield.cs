/*
 * On Start, enables the shield Image only in the "Tutorial01" scenario and deactivates the whole
 * GameObject in every other scenario.
 */
using iron.match;

using UnityEngine;
using UnityEngine.UI;

using solnerex.core;

namespace gamelib.ui
{
	public class PlaymatShield : MonoBehaviour
	{
		public void Start()
		{
			IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();

			if (match.GetScenarioKey() == "Tutorial01")
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		public void Show()
		{
			GetComponent<Image>().enabled = true;
		}

		public void Hide()
		{
			// Hide deactivates the GameObject, while Show only enables the Image component.
			gameObject.SetActive(false);
		}
	}
}
