/*
 * Exposes a mutable attribute store as read-only data: lookups and enumeration go straight to the
 * store, while SetAttribute writes to it and then raises Version through markDirty.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.attributes;

namespace solnerex.core.data.composition
{
	/// <summary>
	/// Data made of attributes; its Version goes up when one of them is set.
	/// </summary>
	public class AttributeDataComponent : VersionedDataComponent, ReadOnlyAttributes
	{
		private readonly MutableAttributes attributes;

		public AttributeDataComponent(MutableAttributes attributes)
		{
			// A null store becomes a new empty one, so the lookups below never meet a null store.
			this.attributes = attributes ?? new MutableAttributes();
		}

		/// <summary>
		/// Writes made through this property skip markDirty, so a subclass that writes here must
		/// mark itself dirty to raise Version.
		/// </summary>
		protected MutableAttributes Attributes => attributes;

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

		public void SetAttribute(IAttribute attribute)
		{
			attributes.Set(attribute);
			markDirty();
		}

		public IEnumerator<IAttribute> GetEnumerator()
		{
			return attributes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
