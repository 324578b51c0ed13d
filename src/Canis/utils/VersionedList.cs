using System.Collections;
using System.Collections.Generic;

namespace Canis.utils
{
	/// <summary>
	/// A list whose Version goes up each time an item is added, removed or replaced.
	/// </summary>
	public class VersionedList<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();

		/// <param name="items">The first items; none when null.</param>
		public VersionedList(IEnumerable<T> items)
		{
			if (items != null)
			{
				this.items.AddRange(items);
			}
		}

		public ulong Version { get; private set; }

		public T this[int index]
		{
			get => items[index];
			set
			{
				items[index] = value;
				Version++;
			}
		}

		public void Add(T item)
		{
			items.Add(item);
			Version++;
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

		public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
