using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class Varys : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(148);

		public Varys() : base(archID)
		{
		}
	}
}
