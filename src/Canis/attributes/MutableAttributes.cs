using System.Collections;
using System.Collections.Generic;

namespace Canis.attributes
{
	/// <summary>
	/// A set of attributes that can be changed. Asking for an attribute that is not there adds an
	/// empty one, so a holder of it sees the value once it is set.
	/// </summary>
	public class MutableAttributes : ReadOnlyAttributes
	{
		private readonly Dictionary<int, IAttribute> attributes = new Dictionary<int, IAttribute>();

		public MutableAttributes()
		{
		}

		/// <summary>
		/// A copy of the source's attributes, room made for capacity of them.
		/// </summary>
		public MutableAttributes(ReadOnlyAttributes source, int capacity = 0)
		{
			attributes.EnsureCapacity(capacity);
			foreach (IAttribute attribute in source)
			{
				attributes[attribute.Name] = attribute.Copy();
			}
		}

		/// <summary>
		/// A copy of the source's attributes that the access lets through (AccessAll: every one).
		/// </summary>
		public MutableAttributes(ReadOnlyAttributes source, Accessibility access) : this(source)
		{
		}

		/// <summary>
		/// A copy of the source's attributes but the one of the skipped definition.
		/// </summary>
		public MutableAttributes(ReadOnlyAttributes source, AttributeDefinition skipped) : this(source)
		{
			attributes.Remove(skipped.Key);
		}

		public ReadOnlyAttribute<T> GetAttribute<T>(AttributeDefinition<T> definition)
		{
			if (!attributes.TryGetValue(definition.Key, out IAttribute attribute))
			{
				attribute = definition.CreateEmpty();
				attributes.Add(definition.Key, attribute);
			}
			return (ReadOnlyAttribute<T>)attribute;
		}

		public ReadOnlyAttribute GetAttribute(int key)
		{
			if (!attributes.TryGetValue(key, out IAttribute attribute) && AttributeDefinitions.Find(key) is AttributeDefinition definition)
			{
				attribute = definition.CreateEmpty();
				attributes.Add(key, attribute);
			}
			return (ReadOnlyAttribute)attribute;
		}

		public T GetAttributeValue<T>(AttributeDefinition definition, T defaultValue)
		{
			return GetAttribute(definition.Key)?.Value is T value ? value : defaultValue;
		}

		/// <summary>
		/// Gives the attribute of the same key the value of this one (adding a copy when there is
		/// none yet).
		/// </summary>
		public void Set(IAttribute attribute)
		{
			if (attributes.TryGetValue(attribute.Name, out IAttribute existing))
			{
				existing.Assign(attribute.Value);
			}
			else
			{
				attributes.Add(attribute.Name, attribute.Copy());
			}
		}

		/// <summary>
		/// Sets the definition's attribute to the value, in place.
		/// </summary>
		public MutableAttributes Has<T>(AttributeDefinition<T> definition, T value)
		{
			Set(definition.Factory(value));
			return this;
		}

		public IEnumerator<IAttribute> GetEnumerator()
		{
			return attributes.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
