using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.networking.messages
{
	/// <summary>
	/// How one player stands at the end of a match.
	/// </summary>
	public class PlayerResults
	{
		public AccountID accountID;
		public FamilyHouses house;
		public int castles;
		public int supply;
		public int totalLand;
		public int ironThroneIndex;
		public bool didWin;
	}
}
