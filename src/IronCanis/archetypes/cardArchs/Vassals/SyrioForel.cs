using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class SyrioForel : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(150);

		public SyrioForel() : base(archID)
		{
		}
	}
}
