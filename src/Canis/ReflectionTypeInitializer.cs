using System;
using System.Linq;

namespace Canis
{
	/// <summary>
	/// Maps framework types to the game's implementations of them, found by reflection.
	/// </summary>
	public static class ReflectionTypeInitializer
	{
		private static Type[] types = Type.EmptyTypes;

		public static void Initialize()
		{
			types = typeof(ReflectionTypeInitializer).Assembly.GetTypes()
				.Where(type => type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
				.ToArray();
		}

		/// <summary>
		/// Creates the game's implementation of T; throws when there is none.
		/// </summary>
		public static T CreateImplementation<T>()
		{
			Type implementation = types.FirstOrDefault(typeof(T).IsAssignableFrom)
				?? throw new InvalidOperationException("No implementation of " + typeof(T).Name);
			return (T)Activator.CreateInstance(implementation);
		}
	}
}
