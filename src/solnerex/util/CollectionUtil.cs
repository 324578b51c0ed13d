using System.Collections.Generic;
using System.Linq;

namespace solnerex.util
{
	/// <summary>
	/// Helpers over collections.
	/// </summary>
	public static class CollectionUtil
	{
		/// <summary>
		/// True for a null or empty collection.
		/// </summary>
		public static bool IsEmpty<T>(IEnumerable<T> collection)
		{
			return collection == null || !collection.Any();
		}
	}
}
