using Canis.utils.ids;
using IronCanis.data;

namespace IronCanis.archetypes.cardArchs.Tutorial
{
	/// <summary>
	/// The tutorial's house card Roose Bolton.
	/// </summary>
	public class TutorialVanillaRooseBolton : IronArchetype
	{
		public static readonly ArchetypeID archID = new ArchetypeID(156);

		public TutorialVanillaRooseBolton() : base(archID, FamilyHouses.Stark)
		{
		}
	}
}
