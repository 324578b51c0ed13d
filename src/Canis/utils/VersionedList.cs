using System.Collections.Generic;

namespace Canis.utils
{
	/// <summary>
	/// A list whose Version goes up each time an item is added, removed or replaced.
	/// </summary>
	public class VersionedList<T> : VersionedCollection<T, List<T>>
	{
		/// <param name="items">The first items; none when null.</param>
		public VersionedList(IEnumerable<T> items)
		{
			if (items != null)
			{
				this.items.AddRange(items);
			}
		}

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
	}
}
