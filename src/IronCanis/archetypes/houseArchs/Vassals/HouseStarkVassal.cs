using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.Vassals
{
	/// <summary>
	/// House Stark as a vassal house.
	/// </summary>
	public class HouseStarkVassal : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(141);

		public HouseStarkVassal() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
