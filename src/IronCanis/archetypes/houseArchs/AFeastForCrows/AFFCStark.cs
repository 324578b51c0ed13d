using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.AFeastForCrows
{
	/// <summary>
	/// House Stark as a player's house with A Feast for Crows.
	/// </summary>
	public class AFFCStark : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(121);

		public AFFCStark() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
