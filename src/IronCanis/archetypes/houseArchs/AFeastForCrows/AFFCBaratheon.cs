using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.AFeastForCrows
{
	/// <summary>
	/// House Baratheon as a player's house with A Feast for Crows.
	/// </summary>
	public class AFFCBaratheon : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(123);

		public AFFCBaratheon() : base(archID, FamilyHouses.Baratheon)
		{
		}
	}
}
