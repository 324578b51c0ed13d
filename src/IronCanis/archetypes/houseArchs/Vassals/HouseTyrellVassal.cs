using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Tyrell as a vassal house.
	/// </summary>
	public class HouseTyrellVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(145);

		public HouseTyrellVassal() : base(archID, FamilyHouses.Tyrell)
		{
		}
	}
}
