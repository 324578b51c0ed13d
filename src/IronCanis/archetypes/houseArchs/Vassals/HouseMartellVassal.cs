using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Martell as a vassal house.
	/// </summary>
	public class HouseMartellVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(146);

		public HouseMartellVassal() : base(archID, FamilyHouses.Martell)
		{
		}
	}
}
