/*
 * Keeps a dictionary with two change counters, so a reader can tell a change in which keys exist
 * from a change in the stored values. The map's Version counts key additions and removals.
 * Values.Version counts every write that adds, replaces or clears values. Values holds a reference
 * to the same dictionary as the map, so it always reads the current contents.
 */
using System.Collections;
using System.Collections.Generic;

namespace Canis.utils
{
	/// <summary>
	/// A map whose Version goes up each time a key is added or removed; Values.Version goes up each
	/// time a value is added, replaced or removed.
	/// </summary>
	public class VersionedMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

		public VersionedMap()
		{
			Values = new ValueCollection(items);
		}

		public ulong Version { get; private set; }

		public ValueCollection Values { get; }

		public TValue this[TKey key]
		{
			get => items[key];
			set
			{
				// Only a new key raises Version. For example, setting m[1] = a and then m[1] = b
				// raises Version once and Values.Version twice.
				if (!items.ContainsKey(key))
				{
					Version++;
				}
				items[key] = value;
				Values.Version++;
			}
		}

		public bool ContainsKey(TKey key) => items.ContainsKey(key);

		public void Add(TKey key, TValue value)
		{
			// On a duplicate key, Add throws before either counter moves.
			items.Add(key, value);
			Version++;
			Values.Version++;
		}

		public void Clear()
		{
			// Clearing an empty map changes nothing, so neither counter moves.
			if (items.Count > 0)
			{
				items.Clear();
				Version++;
				Values.Version++;
			}
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public class ValueCollection : IEnumerable<TValue>
		{
			private readonly Dictionary<TKey, TValue> items;

			internal ValueCollection(Dictionary<TKey, TValue> items)
			{
				this.items = items;
			}

			public ulong Version { get; internal set; }

			public IEnumerator<TValue> GetEnumerator() => items.Values.GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}
}
