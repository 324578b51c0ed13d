using System.Collections.Generic;
using System.Linq;

namespace Utils
{
	public static class CollectionUtil
	{
		/// <summary>
		/// True for null as for a collection with no items.
		/// </summary>
		public static bool IsEmpty<T>(IEnumerable<T> collection)
		{
			return collection == null || !collection.Any();
		}
	}
}
