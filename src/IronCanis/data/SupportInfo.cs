using Canis.utils.ids;

namespace IronCanis.data
{
	/// <summary>
	/// A support given in a combat: by which player, from which area, of what strength.
	/// </summary>
	public class SupportInfo
	{
		public AccountID player;
		public EntityID location;
		public int supportAmt;
	}
}
