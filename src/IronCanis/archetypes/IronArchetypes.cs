using System;
using System.Collections.Generic;
using System.Linq;
using iron.canis.archetypes;
using Canis.utils.ids;

namespace IronCanis.archetypes
{
	/// <summary>
	/// Every archetype of this game, one of each archetype class, by id.
	/// </summary>
	public class IronArchetypes
	{
		private static IronArchetypes instance;

		public static IronArchetypes Instance => instance ??= new IronArchetypes();

		private readonly Dictionary<ArchetypeID, Archetype> archetypes;

		private IronArchetypes()
		{
			archetypes = typeof(IronArchetype).Assembly.GetTypes()
				.Where(type => type.IsSubclassOf(typeof(IronArchetype)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
				.Select(type => (Archetype)Activator.CreateInstance(type))
				.ToDictionary(archetype => archetype.ArchetypeID);
		}

		/// <summary>
		/// The archetype of that id, or null.
		/// </summary>
		public Archetype Get(ArchetypeID archetypeID)
		{
			archetypes.TryGetValue(archetypeID, out Archetype archetype);
			return archetype;
		}

		public IEnumerable<Archetype> AllArchetypes()
		{
			return archetypes.Values;
		}
	}
}
