using System.Collections.Generic;

namespace Canis.attributes
{
	/// <summary>
	/// A set of attributes that can be read, one per definition key.
	/// </summary>
	public interface ReadOnlyAttributes : IEnumerable<IAttribute>
	{
		/// <summary>
		/// The attribute of that definition; an empty one (reading as default) when none was set.
		/// </summary>
		ReadOnlyAttribute<T> GetAttribute<T>(AttributeDefinition<T> definition);

		/// <summary>
		/// The attribute with that key; an empty one when none was set, null when no definition has the key.
		/// </summary>
		ReadOnlyAttribute GetAttribute(int key);

		/// <summary>
		/// The value of the attribute when it holds a T, else the default given.
		/// </summary>
		T GetAttributeValue<T>(AttributeDefinition definition, T defaultValue);
	}
}
