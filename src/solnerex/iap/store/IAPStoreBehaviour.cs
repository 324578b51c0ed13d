using System.Collections.Generic;
using Canis.utils.ids;
using UnityEngine;

namespace solnerex.iap.store
{
	/// <summary>
	/// The store the game sells through. A product is owned only once the store grants it.
	/// </summary>
	public class IAPStoreBehaviour : MonoBehaviour
	{
		protected readonly HashSet<ArchetypeID> ownedProducts = new HashSet<ArchetypeID>();

		public bool UserOwnsProduct(ArchetypeID product)
		{
			return ownedProducts.Contains(product);
		}
	}
}
