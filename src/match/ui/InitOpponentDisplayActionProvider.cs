/*
 * Waits frame by frame until the match data reports it is initialized. It then gives
 * actionProvider a composition holding an opponent action component built from every animation
 * player. Without an IronBaseMatch it does nothing.
 */
using System.Collections;
using System.Linq;
using solnerex.core.data.composition;
using iron.match.components;
using UnityEngine;

namespace iron.match.ui
{
	public class InitOpponentDisplayActionProvider : MonoBehaviour
	{
		[SerializeField] 
		private SubscriptionProvider actionProvider;
		
		private IEnumerator Start()
		{
			if (solnerex.core.Finder.TryFind<IronBaseMatch>(out var ironMatch))
			{
				var matchData = ironMatch.MatchData;
				while (!matchData.Initialized)
				{
					yield return null;
				}

				var opponentsDataComponent = new OpponentActionDataComponent(ironMatch.MatchData.AnimationEntities.AllPlayers().ToList());
				actionProvider.Data = new DataComposition(opponentsDataComponent);
			}
		}
	}
}
