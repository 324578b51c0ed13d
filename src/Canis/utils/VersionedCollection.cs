using System.Collections;
using System.Collections.Generic;

namespace Canis.utils
{
	/// <summary>
	/// Items whose Version goes up each time one is removed; the list and the set built on it also
	/// raise it on their own changes.
	/// </summary>
	public abstract class VersionedCollection<T, TItems> : IEnumerable<T> where TItems : ICollection<T>, new()
	{
		protected readonly TItems items = new TItems();

		public ulong Version { get; protected set; }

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
