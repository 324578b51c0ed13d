using System.Collections.Generic;
using UnityEngine;

namespace solnerex.core.prefabs.implementations.byflavor
{
	/// <summary>
	/// Marks a prefab as one a PrefabByFlavorLoader can pick, with the flavors it carries. With none set, the flavors are
	/// the parts of the prefab's name between dots ("GenericPrompt.ResolutionPrompt").
	/// </summary>
	public class PrefabByFlavorMetadata : MonoBehaviour
	{
		[SerializeField] private string[] flavors = new string[0];

		public IEnumerable<string> GetMetadata()
		{
			return flavors.Length > 0 ? flavors : name.Split('.');
		}
	}
}
