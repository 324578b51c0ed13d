/*
 * Restores a saved menu animator state when the scene starts. After a short delay, it sets the
 * stored name as a true bool parameter, then clears the stored value so it applies only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iron.animation;

namespace iron.ui
{

	public class MenuStateReloader : MonoBehaviour
	{
		/// <summary>
		/// Seconds to wait before the saved state is reapplied.
		/// </summary>
		[SerializeField] private float delayTime = 0.5f;
		[SerializeField] private SetAnyAnimParam setAnyAnimParam;

		// Start is called before the first frame update
		IEnumerator Start()
		{
			var lastMenu = iron.prefs.Prefs.LastMenuAnimatorState.Get().Get();
			if (lastMenu != string.Empty)
			{
				yield return new WaitForSeconds(delayTime);
				setAnyAnimParam.Event_SetBoolTrue(lastMenu);
			}

			//Clean it after reloading it
			iron.prefs.Prefs.LastMenuAnimatorState.Set(string.Empty);
		}

		public void SaveAnimatorState( string lastState )
		{
			iron.prefs.Prefs.LastMenuAnimatorState.Set( lastState );
		}
	}

}
