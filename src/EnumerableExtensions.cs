using System;
using System.Collections.Generic;

namespace iron
{
	/// <summary>
	/// Helpers over sequences.
	/// </summary>
	public static class EnumerableExtensions
	{
		/// <summary>
		/// The index of the first item that matches, or -1.
		/// </summary>
		public static int FirstIndexOf<T>(this IEnumerable<T> items, Func<T, bool> match)
		{
			int index = 0;
			foreach (T item in items)
			{
				if (match(item))
				{
					return index;
				}
				index++;
			}
			return -1;
		}
	}
}
