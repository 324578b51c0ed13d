using System.Collections.Generic;

namespace Canis.utils
{
	/// <summary>
	/// A set whose Version goes up each time it changes.
	/// </summary>
	public class VersionedSet<T> : VersionedCollection<T, HashSet<T>>
	{
		public int Count => items.Count;

		public void Add(T item)
		{
			if (items.Add(item))
			{
				Version++;
			}
		}

		public void Clear()
		{
			if (items.Count > 0)
			{
				items.Clear();
				Version++;
			}
		}
	}
}
