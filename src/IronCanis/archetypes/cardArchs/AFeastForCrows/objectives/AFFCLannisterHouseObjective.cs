using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs.AFeastForCrows.objectives
{
	/// <summary>
	/// The objective card of House Lannister with A Feast for Crows.
	/// </summary>
	public class AFFCLannisterHouseObjective : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(132);

		public AFFCLannisterHouseObjective() : base(archID, FamilyHouses.Lannister)
		{
		}
	}
}
