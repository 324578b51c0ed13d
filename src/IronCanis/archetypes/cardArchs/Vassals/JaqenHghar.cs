using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class JaqenHghar : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(149);

		public JaqenHghar() : base(archID)
		{
		}
	}
}
