using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs.AFeastForCrows.objectives
{
	/// <summary>
	/// The objective card of House Arryn with A Feast for Crows.
	/// </summary>
	public class AFFCArrynHouseObjective : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(137);

		public AFFCArrynHouseObjective() : base(archID, FamilyHouses.Arryn)
		{
		}
	}
}
