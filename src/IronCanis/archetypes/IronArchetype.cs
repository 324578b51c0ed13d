using iron.canis.archetypes;
using Canis.attributes;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;

namespace IronCanis.archetypes
{
	/// <summary>
	/// An archetype of this game.
	/// </summary>
	public class IronArchetype : Archetype
	{
		public IronArchetype(ArchetypeID archetypeID) : base(archetypeID)
		{
		}

		/// <summary>
		/// An archetype that belongs to a house.
		/// </summary>
		protected IronArchetype(ArchetypeID archetypeID, FamilyHouses house) : base(archetypeID)
		{
			Set(IronAttributes.House, house);
		}

		/// <summary>
		/// The value of the attribute when it holds a T, else T's default.
		/// </summary>
		public T GetAttributeValue<T>(AttributeDefinition definition)
		{
			return GetAttributeValue(definition, default(T));
		}
	}
}
