using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Baratheon as a vassal house.
	/// </summary>
	public class HouseBaratheonVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(143);

		public HouseBaratheonVassal() : base(archID, FamilyHouses.Baratheon)
		{
		}
	}
}
