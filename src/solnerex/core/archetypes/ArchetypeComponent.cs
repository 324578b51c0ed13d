using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.data.composition;

namespace solnerex.core.archetypes
{
	/// <summary>
	/// Data made of an archetype's attributes, for views that show an archetype.
	/// </summary>
	public class ArchetypeComponent : AttributeDataComponent
	{
		public ArchetypeComponent(ArchetypeID archetypeID, MutableAttributes attributes) : base(attributes)
		{
			ArchetypeID = archetypeID;
		}

		public ArchetypeID ArchetypeID { get; }
	}
}
