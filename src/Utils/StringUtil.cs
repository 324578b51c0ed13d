/*
 * Joins a sequence's items as text with a separator; nulls become empty.
 */
using System.Collections.Generic;

namespace Utils
{
	public static class StringUtil
	{
		public static string JoinString<T>(this IEnumerable<T> values, string separator)
		{
			return string.Join(separator, values);
		}
	}
}
