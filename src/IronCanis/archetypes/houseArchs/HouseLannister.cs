using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs
{
	/// <summary>
	/// House Lannister as a player's house in the base game.
	/// </summary>
	public class HouseLannister : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(102);

		public HouseLannister() : base(archID, FamilyHouses.Lannister)
		{
		}
	}
}
