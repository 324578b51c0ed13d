/*
 * Wires the game's pieces into the generic store factory. The product provider is the
 * DirusProductProvider on the same GameObject. The Google Play and Steam hooks do nothing. GoG
 * models have GOGID set, and every model given to initializeModel gets a new AsmodeeTokenProducts
 * as its TokenParser.
 */
using solnerex.core.iap;
using solnerex.iap.epic;
using solnerex.iap.gog;
using solnerex.iap.store;
using solnerex.iap.store.dirus;

namespace iron.iap
{
    public class IronIAPStoreFactory : IAPStoreFactory
    {
        protected override IIAPProductProvider getProductProvider()
        {
            // GetComponent returns null when this GameObject has no DirusProductProvider.
            return gameObject.GetComponent<DirusProductProvider>();
        }

        protected override void configureGooglePlayStoreModel(IAPStoreModel storeModel)
        {
        }

        protected override void configureSteamStoreModel(IAPStoreModel storeModel)
        {
        }

        protected override void configureGoGStoreModel(IAPStoreModel storeModel)
        {
            // Model types other than GoGIAPStoreModel pass through unchanged.
            if (storeModel is GoGIAPStoreModel gogStoreModel)
            {
                gogStoreModel.GOGID = 0UL;
            }
        }

        protected override void initializeModel(IAPStoreModel storeModel)
        {
            storeModel.TokenParser = new AsmodeeTokenProducts();
        }
    }
}
