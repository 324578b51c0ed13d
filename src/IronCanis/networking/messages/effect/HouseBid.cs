using IronCanis.data;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// What one house bid on an influence track.
	/// </summary>
	public class HouseBid
	{
		public FamilyHouses FamilyHouse;
		public int Amount;
	}
}
