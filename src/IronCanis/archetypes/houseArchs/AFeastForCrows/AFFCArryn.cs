using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.houseArchs.AFeastForCrows
{
	/// <summary>
	/// House Arryn as a player's house with A Feast for Crows.
	/// </summary>
	public class AFFCArryn : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(127);

		public AFFCArryn() : base(archID, FamilyHouses.Arryn)
		{
		}
	}
}
