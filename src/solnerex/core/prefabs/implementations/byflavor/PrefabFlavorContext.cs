using System.Collections.Generic;
using System.Linq;

namespace solnerex.core.prefabs.implementations.byflavor
{
	/// <summary>
	/// The flavors asked for. A prefab matches when every flavor it carries is asked for.
	/// </summary>
	public class PrefabFlavorContext
	{
		private readonly List<string> flavors;

		public PrefabFlavorContext(IEnumerable<string> flavors = null)
		{
			this.flavors = flavors?.ToList() ?? new List<string>();
		}

		public PrefabFlavorContext WithFlavors(params string[] added)
		{
			return new PrefabFlavorContext(flavors.Concat(added));
		}

		public bool Match(IEnumerable<string> prefabFlavors)
		{
			return prefabFlavors.All(flavors.Contains);
		}
	}
}
