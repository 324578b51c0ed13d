using System;
using UnityEngine;

namespace iron.match.renderers.player
{
	public class PlayerArmyRenderer : MonoBehaviour
	{
		[SerializeField] PlayerArmyIconRenderer[] iconRenderers;
		[SerializeField] GameObject[] armyPipObjects;

		/// <summary>
		/// Pips at index total-consumed and above are lit, e.g. total 3 and consumed 1 lights only
		/// pip 2.
		/// </summary>
		public void SetArmyState(int consumed, int total)
		{
			//only render the number of needed indexes.
			for (int i = 0; i < total; i++)
			{
				armyPipObjects[i].SetActive(i >= total-consumed);
				armyPipObjects[i].transform.parent.gameObject.SetActive(true);
			}

			//ensure other indexes are disabled we want to render based on supply, not the army count
			for (int i = total; i < armyPipObjects.Length; i++)
			{
				armyPipObjects[i].transform.parent.gameObject.SetActive(false);
			}
			// Slot sizes 0 to 2 share icon 0; size n uses icon n-2.
			int iconIndex = Math.Max(total-2, 0);
			iconRenderers[iconIndex].UpdateIcon(consumed >= total, consumed > total, false);
			for (int i = 0; i < iconRenderers.Length; i++)
			{
				iconRenderers[i].gameObject.SetActive(i == iconIndex);

			}
		}
	}
}
