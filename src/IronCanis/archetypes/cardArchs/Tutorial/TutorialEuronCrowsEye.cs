using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs.Tutorial
{
	/// <summary>
	/// The tutorial's house card Euron Crow's Eye.
	/// </summary>
	public class TutorialEuronCrowsEye : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(170);

		public TutorialEuronCrowsEye() : base(archID, FamilyHouses.Greyjoy)
		{
		}
	}
}
