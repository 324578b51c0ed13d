using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Lannister as a vassal house.
	/// </summary>
	public class HouseLannisterVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(142);

		public HouseLannisterVassal() : base(archID, FamilyHouses.Lannister)
		{
		}
	}
}
