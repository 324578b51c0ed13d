using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class JonConnington : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(152);

		public JonConnington() : base(archID)
		{
		}
	}
}
