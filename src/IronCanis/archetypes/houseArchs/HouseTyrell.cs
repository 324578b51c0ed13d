using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs
{
	/// <summary>
	/// House Tyrell as a player's house in the base game.
	/// </summary>
	public class HouseTyrell : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(105);

		public HouseTyrell() : base(archID, FamilyHouses.Tyrell)
		{
		}
	}
}
