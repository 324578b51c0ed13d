using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs
{
	/// <summary>
	/// House Martell as a player's house in the base game.
	/// </summary>
	public class HouseMartell : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(106);

		public HouseMartell() : base(archID, FamilyHouses.Martell)
		{
		}
	}
}
