using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class Bronn : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(154);

		public Bronn() : base(archID)
		{
		}
	}
}
