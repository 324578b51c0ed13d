using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.ADanceWithDragons
{
	/// <summary>
	/// House Martell as a player's house with A Dance with Dragons.
	/// </summary>
	public class ADWDMartell : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(116);

		public ADWDMartell() : base(archID, FamilyHouses.Martell)
		{
		}
	}
}
