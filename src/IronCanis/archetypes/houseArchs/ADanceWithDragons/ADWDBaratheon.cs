using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.ADanceWithDragons
{
	/// <summary>
	/// House Baratheon as a player's house with A Dance with Dragons.
	/// </summary>
	public class ADWDBaratheon : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(113);

		public ADWDBaratheon() : base(archID, FamilyHouses.Baratheon)
		{
		}
	}
}
