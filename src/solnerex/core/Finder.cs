using System;
using System.Linq;
using UnityEngine;

namespace solnerex.core
{
	/// <summary>
	/// Finds the live object of a type (class or interface) among the loaded scenes' objects.
	/// </summary>
	public static class Finder
	{
		public static bool TryFind<T>(out T found) where T : class
		{
			found = UnityEngine.Object.AllLiveComponents().OfType<T>().FirstOrDefault();
			return found != null;
		}

		/// <summary>
		/// The live object of type T, or null.
		/// </summary>
		public static T TryFind<T>() where T : class
		{
			TryFind(out T found);
			return found;
		}

		public static T FindOrThrow<T>() where T : class
		{
			if (!TryFind(out T found))
			{
				throw new InvalidOperationException("No live object of type " + typeof(T).Name);
			}
			return found;
		}

		/// <summary>
		/// Fills the field with the live object of its type when it holds none yet.
		/// </summary>
		public static T FindOrThrow<T>(ref T field) where T : class
		{
			return field ??= FindOrThrow<T>();
		}
	}
}
