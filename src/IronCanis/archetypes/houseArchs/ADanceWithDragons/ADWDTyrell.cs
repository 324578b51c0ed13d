using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.ADanceWithDragons
{
	/// <summary>
	/// House Tyrell as a player's house with A Dance with Dragons.
	/// </summary>
	public class ADWDTyrell : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(115);

		public ADWDTyrell() : base(archID, FamilyHouses.Tyrell)
		{
		}
	}
}
