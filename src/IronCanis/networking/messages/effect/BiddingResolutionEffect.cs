using System.Collections.Generic;
using IronCanis.data;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The bids on an influence track are resolved.
	/// </summary>
	public class BiddingResolutionEffect
	{
		public List<HouseBid> orderedHouses;
		public bool willHaveTiebreak;
	}
}
