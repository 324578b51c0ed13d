using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.ADanceWithDragons
{
	/// <summary>
	/// House Stark as a player's house with A Dance with Dragons.
	/// </summary>
	public class ADWDStark : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(111);

		public ADWDStark() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
