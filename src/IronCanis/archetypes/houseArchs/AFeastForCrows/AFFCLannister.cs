using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.AFeastForCrows
{
	/// <summary>
	/// House Lannister as a player's house with A Feast for Crows.
	/// </summary>
	public class AFFCLannister : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(122);

		public AFFCLannister() : base(archID, FamilyHouses.Lannister)
		{
		}
	}
}
