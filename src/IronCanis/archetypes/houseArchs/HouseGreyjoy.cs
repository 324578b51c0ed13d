using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs
{
	/// <summary>
	/// House Greyjoy as a player's house in the base game.
	/// </summary>
	public class HouseGreyjoy : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(104);

		public HouseGreyjoy() : base(archID, FamilyHouses.Greyjoy)
		{
		}
	}
}
