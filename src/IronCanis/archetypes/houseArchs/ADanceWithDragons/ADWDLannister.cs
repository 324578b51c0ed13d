using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.ADanceWithDragons
{
	/// <summary>
	/// House Lannister as a player's house with A Dance with Dragons.
	/// </summary>
	public class ADWDLannister : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(112);

		public ADWDLannister() : base(archID, FamilyHouses.Lannister)
		{
		}
	}
}
