using Canis.utils.ids;

namespace IronCanis.archetypes.cardArchs.Vassals
{
	/// <summary>
	/// A card of the vassal house deck.
	/// </summary>
	public class BericDondarrion : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(153);

		public BericDondarrion() : base(archID)
		{
		}
	}
}
