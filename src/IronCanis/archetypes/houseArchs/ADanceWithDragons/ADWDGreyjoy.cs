using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.ADanceWithDragons
{
	/// <summary>
	/// House Greyjoy as a player's house with A Dance with Dragons.
	/// </summary>
	public class ADWDGreyjoy : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(114);

		public ADWDGreyjoy() : base(archID, FamilyHouses.Greyjoy)
		{
		}
	}
}
