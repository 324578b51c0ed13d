/*
 * Waits frame by frame until match data is initialized, then points this object's
 * SubscriptionProvider at the local player entity; without a match it does nothing.
 */
using UnityEngine;
using solnerex.core;
using System.Collections;

namespace iron.match.renderers.player
{
	public class LocalPlayerDataProvider : MonoBehaviour
	{
		IronBaseMatch ironMatch;

		IEnumerator Start()
		{
			if (Finder.TryFind(out ironMatch))
			{
				while (!ironMatch.MatchData.Initialized)
				{
					yield return null;
				}

				GetComponent<SubscriptionProvider>().Data = ironMatch.GetLocalPlayerEntity();
			}
		}
	}
}
