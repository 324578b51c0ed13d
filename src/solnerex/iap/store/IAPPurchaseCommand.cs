using System.Collections;
using solnerex.core.commands;
using UnityEngine.Events;

namespace solnerex.iap.store
{
	/// <summary>
	/// Asks the store to charge for a product; raises started and ended around the request.
	/// </summary>
	public class IAPPurchaseCommand : MaybeCommand
	{
		private readonly IAPStoreModel storeModel;
		private readonly IAPProduct product;
		private readonly string commerceURL;
		private readonly string anonymousClaimToken;
		private readonly UnityEvent started;
		private readonly UnityEvent ended;

		public IAPPurchaseCommand(IAPStoreModel storeModel, IAPProduct product, string commerceURL, string anonymousClaimToken, UnityEvent started, UnityEvent ended)
		{
			this.storeModel = storeModel;
			this.product = product;
			this.commerceURL = commerceURL;
			this.anonymousClaimToken = anonymousClaimToken;
			this.started = started;
			this.ended = ended;
		}

		protected override IEnumerator execute()
		{
			started.Invoke();
			yield return null;
			string authorization = storeModel.Authorization ?? (anonymousClaimToken == null ? null : "claim " + anonymousClaimToken);
			string error = storeModel.Purchase(product, commerceURL, authorization);
			Succeeded = error == null;
			IAPStoreModel.LogStatic(Succeeded ? $"purchased {product.ArchetypeID}" : $"purchase of {product.ArchetypeID} failed: {error}");
			if (Succeeded)
			{
				storeModel.RefreshOwnedProducts();
			}
			ended.Invoke();
		}
	}
}
