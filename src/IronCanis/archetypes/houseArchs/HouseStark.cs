using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs
{
	/// <summary>
	/// House Stark as a player's house in the base game.
	/// </summary>
	public class HouseStark : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(101);

		public HouseStark() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
