using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs.AFeastForCrows.objectives
{
	/// <summary>
	/// The objective card of House Baratheon with A Feast for Crows.
	/// </summary>
	public class AFFCBaratheonHouseObjective : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(133);

		public AFFCBaratheonHouseObjective() : base(archID, FamilyHouses.Baratheon)
		{
		}
	}
}
