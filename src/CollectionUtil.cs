using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers over collections (in the global namespace, where all their callers see them).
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
