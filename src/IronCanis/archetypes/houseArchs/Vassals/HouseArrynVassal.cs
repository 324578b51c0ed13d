using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Arryn as a vassal house.
	/// </summary>
	public class HouseArrynVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(147);

		public HouseArrynVassal() : base(archID, FamilyHouses.Arryn)
		{
		}
	}
}
