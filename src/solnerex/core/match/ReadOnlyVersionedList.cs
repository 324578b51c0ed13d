using System.Collections.Generic;

namespace solnerex.core.match
{
	/// <summary>
	/// The children of an entity, in order; Version goes up each time one is added or removed.
	/// </summary>
	public class ReadOnlyVersionedList<T> : List<T>
	{
		public ulong Version { get; internal set; }
	}
}
