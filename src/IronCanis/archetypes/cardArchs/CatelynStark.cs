using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs
{
	/// <summary>
	/// The house card Catelyn Stark.
	/// </summary>
	public class CatelynStark : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(155);

		public CatelynStark() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
