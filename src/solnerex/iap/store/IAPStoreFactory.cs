using solnerex.core.iap;
using solnerex.iap.gog;
using UnityEngine;

namespace solnerex.iap.store
{
	/// <summary>
	/// Builds the store model for the store this build sells through (GOG), configured by the game.
	/// </summary>
	public abstract class IAPStoreFactory : MonoBehaviour
	{
		public IAPStoreModel CreateStoreModel()
		{
			IAPStoreModel storeModel = new GoGIAPStoreModel();
			configureGoGStoreModel(storeModel);
			storeModel.ProductProvider = getProductProvider();
			initializeModel(storeModel);
			return storeModel;
		}

		protected abstract IIAPProductProvider getProductProvider();

		/// <summary>
		/// For the stores this build does not sell through.
		/// </summary>
		protected abstract void configureGooglePlayStoreModel(IAPStoreModel storeModel);

		protected abstract void configureSteamStoreModel(IAPStoreModel storeModel);

		protected abstract void configureGoGStoreModel(IAPStoreModel storeModel);

		protected abstract void initializeModel(IAPStoreModel storeModel);
	}
}
