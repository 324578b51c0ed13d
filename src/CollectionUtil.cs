using System.Collections.Generic;
using System.Linq;

namespace iron
{
	/// <summary>
	/// Helpers over collections.
	/// </summary>
	public static class CollectionUtil
	{
		/// <summary>
		/// True for a null or empty collection.
		/// </summary>
		public static bool IsEmpty<T>(this IEnumerable<T> collection)
		{
			return collection == null || !collection.Any();
		}
	}
}
