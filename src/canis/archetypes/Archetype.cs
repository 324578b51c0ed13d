/*
 * Wraps a private mutable attribute set behind the read-only attribute interface. Subclasses fill
 * it through Set while they build an archetype. Every read or enumeration is passed straight to
 * that same set, so callers outside the class only ever read.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.ids;

namespace iron.canis.archetypes
{
	/// <summary>
	/// A kind of game piece: its id and the attributes every piece of that kind starts with.
	/// </summary>
	public class Archetype : ReadOnlyAttributes
	{
		private readonly MutableAttributes attributes = new MutableAttributes();

		public Archetype(ArchetypeID archetypeID)
		{
			ArchetypeID = archetypeID;
		}

		public ArchetypeID ArchetypeID { get; }

		/// <summary>
		/// Writes the value through the set's attribute for this definition; it is protected, so
		/// only subclasses can change an archetype.
		/// </summary>
		protected void Set<T>(AttributeDefinition<T> definition, T value)
		{
			attributes.GetAttribute(definition).Assign(value);
		}

		public ReadOnlyAttribute<T> GetAttribute<T>(AttributeDefinition<T> definition)
		{
			return attributes.GetAttribute(definition);
		}

		public ReadOnlyAttribute GetAttribute(int key)
		{
			return attributes.GetAttribute(key);
		}

		public T GetAttributeValue<T>(AttributeDefinition definition, T defaultValue)
		{
			return attributes.GetAttributeValue(definition, defaultValue);
		}

		public IEnumerator<IAttribute> GetEnumerator()
		{
			return attributes.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumeration reuses the generic enumerator over the same attributes.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
