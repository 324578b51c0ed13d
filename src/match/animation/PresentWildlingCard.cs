/*
 * Extends PresentEntity with two bidder slots. Either setter binds its slot and hides the other
 * one, so at most one bidder slot is visible after a call.
 */
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.match.animation
{
	public class PresentWildlingCard : PresentEntity
	{
		[SerializeField] private SubscriptionProvider highestBidder;
		[SerializeField] private SubscriptionProvider lowestBidder;

		public void SetHighestBidder(DataComposition dataComposition)
		{
			highestBidder.Data = dataComposition;
			highestBidder.gameObject.SetActive(true);
			lowestBidder.gameObject.SetActive(false);
		}

		public void SetLowestBidder(DataComposition dataComposition)
		{
			lowestBidder.Data = dataComposition;
			lowestBidder.gameObject.SetActive(true);
			highestBidder.gameObject.SetActive(false);
		}
	}
}
