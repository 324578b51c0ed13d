using solnerex.iap.store;

using gamelib.match.commands;

using UnityEngine;

namespace gamelib.ui
{
	/// <summary>
	/// A lightweight script for handling a workflow whereby where an IAPProductRenderer's only function should be to trigger an IAP prompt
	/// </summary>
	public class IronIAPProductLink : MonoBehaviour
	{
		[SerializeField] private IAPProductRenderer productRenderer;

		/// <summary>
		/// Attempt purchase of IAP Product set to renderer and show an ok prompt on failure
		/// </summary>
		public void Event_PurchaseProduct()
		{
			productRenderer.TryPurchase(new ShowOkPrompt("iap.purchasesError"));
		}
	}
}
