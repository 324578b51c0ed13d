using System.Linq;
using UnityEngine;

namespace solnerex.core.prefabs.implementations.byflavor
{
	/// <summary>
	/// Picks, among the prefabs with a PrefabByFlavorMetadata under a Resources folder, the one that matches the most
	/// flavors of a context, and makes a copy of it.
	/// </summary>
	public class PrefabByFlavorLoader : MonoBehaviour
	{
		[SerializeField] private string resourceFolder = "";

		public PrefabByFlavorMetadata GetAndInstantiatePrefab(PrefabFlavorContext context, Transform parent, bool worldPositionStays)
		{
			PrefabByFlavorMetadata best = Resources.LoadAll<PrefabByFlavorMetadata>(resourceFolder)
				.Where(prefab => context.Match(prefab.GetMetadata()))
				.OrderByDescending(prefab => prefab.GetMetadata().Count())
				.FirstOrDefault();
			return best == null ? null : Instantiate(best, parent, worldPositionStays);
		}
	}
}
