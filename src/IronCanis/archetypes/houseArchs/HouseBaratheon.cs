using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs
{
	/// <summary>
	/// House Baratheon as a player's house in the base game.
	/// </summary>
	public class HouseBaratheon : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(103);

		public HouseBaratheon() : base(archID, FamilyHouses.Baratheon)
		{
		}
	}
}
