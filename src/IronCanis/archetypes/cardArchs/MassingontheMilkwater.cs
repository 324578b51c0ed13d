using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs
{
	/// <summary>
	/// The wildling card Massing on the Milkwater.
	/// </summary>
	public class MassingontheMilkwater : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(157);

		public MassingontheMilkwater() : base(archID)
		{
		}
	}
}
