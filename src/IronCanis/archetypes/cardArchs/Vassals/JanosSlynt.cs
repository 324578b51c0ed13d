using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class JanosSlynt : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(151);

		public JanosSlynt() : base(archID)
		{
		}
	}
}
