using System.Collections.Generic;

namespace IronCanis.networking.messages
{
	/// <summary>
	/// The standings of a match, the winner first.
	/// </summary>
	public class MatchResults
	{
		public List<PlayerResults> players = new List<PlayerResults>();
	}
}
