using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Greyjoy as a vassal house.
	/// </summary>
	public class HouseGreyjoyVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(144);

		public HouseGreyjoyVassal() : base(archID, FamilyHouses.Greyjoy)
		{
		}
	}
}
