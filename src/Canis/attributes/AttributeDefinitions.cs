using System;
using System.Collections.Generic;

namespace Canis.attributes
{
	/// <summary>
	/// Every attribute definition the game knows, by key.
	/// </summary>
	public static class AttributeDefinitions
	{
		private static readonly Dictionary<int, AttributeDefinition> byKey = new Dictionary<int, AttributeDefinition>();

		public static void Initialize(IEnumerable<AttributeDefinition> definitions)
		{
			byKey.Clear();
			foreach (AttributeDefinition definition in definitions)
			{
				if (byKey.TryGetValue(definition.Key, out AttributeDefinition other))
				{
					throw new ArgumentException($"Attribute key {definition.Key} is used by both {other.Name} and {definition.Name}");
				}
				byKey.Add(definition.Key, definition);
			}
		}

		/// <summary>
		/// The definition with that key, or null.
		/// </summary>
		public static AttributeDefinition Find(int key)
		{
			return byKey.TryGetValue(key, out AttributeDefinition definition) ? definition : null;
		}
	}
}
