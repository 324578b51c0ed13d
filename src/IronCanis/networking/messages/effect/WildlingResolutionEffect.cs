using System.Collections.Generic;
using Canis.utils.ids;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The wildling attack is resolved.
	/// </summary>
	public class WildlingResolutionEffect
	{
		public EntityID wildlingCard;
		public bool nightsWatchWon;
		public bool isTiebreak;
		public Dictionary<AccountID, int> playerScores;
	}
}
