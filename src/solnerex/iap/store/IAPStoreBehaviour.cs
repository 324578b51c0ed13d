using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using UnityEngine;
using UnityEngine.Events;

namespace solnerex.iap.store
{
	/// <summary>
	/// The store the game sells through. A product is owned only once the account's token names it.
	/// </summary>
	public abstract class IAPStoreBehaviour : MonoBehaviour
	{
		[SerializeField] private UnityEvent purchaseStarted = new UnityEvent();
		[SerializeField] private UnityEvent purchaseEnded = new UnityEvent();

		private IAPStoreModel storeModel;

		public bool Initialized => storeModel != null && storeModel.Initialized;

		/// <summary>
		/// Sent in place of the account's token when a purchase is made signed out.
		/// </summary>
		public virtual string AnonymousClaimToken => null;

		protected virtual string StaticGoGCatalogData => null;

		protected virtual void Start()
		{
			storeModel = Finder.FindOrThrow<IAPStoreFactory>().CreateStoreModel();
			string error = storeModel.Initialize(StaticGoGCatalogData);
			if (error != null)
			{
				initializedFailed(error);
			}
		}

		public IAPProduct GetProduct(ArchetypeID id)
		{
			return storeModel?.GetProduct(id);
		}

		public bool UserOwnsProduct(ArchetypeID product)
		{
			return storeModel != null && storeModel.Owns(product);
		}

		protected void refreshOwnedProducts()
		{
			storeModel.RefreshOwnedProducts();
		}

		public MaybeCommand RestorePurchases()
		{
			return new IAPRestorePurchasesCommand(storeModel);
		}

		public MaybeCommand Purchase(IAPProduct product)
		{
			return new IAPPurchaseCommand(storeModel, product, getCommerceURL(), AnonymousClaimToken, purchaseStarted, purchaseEnded);
		}

		protected abstract string getCommerceURL();

		protected abstract void initializedFailed(string error);
	}
}
