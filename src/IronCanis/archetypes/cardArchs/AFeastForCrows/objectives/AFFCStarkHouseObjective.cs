using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs.AFeastForCrows.objectives
{
	/// <summary>
	/// The objective card of House Stark with A Feast for Crows.
	/// </summary>
	public class AFFCStarkHouseObjective : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(131);

		public AFFCStarkHouseObjective() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
