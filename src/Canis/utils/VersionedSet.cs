using System.Collections;
using System.Collections.Generic;

namespace Canis.utils
{
	/// <summary>
	/// A set whose Version goes up each time it changes.
	/// </summary>
	public class VersionedSet<T> : IEnumerable<T>
	{
		private readonly HashSet<T> items = new HashSet<T>();

		public ulong Version { get; private set; }

		public int Count => items.Count;

		public void Add(T item)
		{
			if (items.Add(item))
			{
				Version++;
			}
		}

		public bool Remove(T item)
		{
			if (!items.Remove(item))
			{
				return false;
			}
			Version++;
			return true;
		}

		public bool Contains(T item) => items.Contains(item);

		public void Clear()
		{
			if (items.Count > 0)
			{
				items.Clear();
				Version++;
			}
		}

		public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
