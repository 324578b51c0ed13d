using Canis.utils.ids;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// A tie of the wildling bids is broken.
	/// </summary>
	public class WildlingTiebreakEffect
	{
		public AccountID chosenPlayer;
		public bool nightsWatchWon;
		public string tieBreakingText;
	}
}
