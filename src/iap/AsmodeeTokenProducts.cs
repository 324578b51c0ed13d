/*
 * Collects the store products a signed-in Asmodee user is entitled to, for use as the store
 * model's token parser. It reads the feature strings in the OAuthGate user details and matches
 * each one against the OnlineFeature attribute of every entry in DirusProductProvider.Lookup. The
 * matching ArchetypeIDs are returned. Token is the current access token, and IsMissingToken
 * reports whether it is null.
 */
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.iap;
using solnerex.iap.store;
using IronCanis.data.attributes;
using Utils;

namespace iron.iap
{
    public class AsmodeeTokenProducts : ITokenParser
    {
        public string Principal => "DWDv1-ASMO-BEARER";

        public string Token => CoreApplication.Instance.OAuthGate?.AccessToken;
        
        public bool IsMissingToken()
        {
            return Token == null;
        }

        public List<ArchetypeID> GetProducts()
        {
            List<ArchetypeID> products = new List<ArchetypeID>();

            IAPStoreModel.LogStatic("getting products from Asmodee token");
            string[] features = CoreApplication.Instance.OAuthGate.UserDetails?.Features;
            // A null features array and an empty one both take the else branch and return an empty
            // list. The provider is looked up only when there is at least one feature.
            if (features != null && features.Length > 0)
            {
                DirusProductProvider provider = Finder.FindOrThrow<DirusProductProvider>();
                IAPStoreModel.LogStatic($"found {features.Length} features: {StringUtil.JoinString(features, ", ")}");
                foreach (var feature in features)
                {
                    // Every feature is compared with every product, and a product is added once
                    // for each feature that matches it. Repeated features therefore give repeated
                    // IDs.
                    foreach (var kvp in provider.Lookup)
                    {
                        var attributeComponent = kvp.Value;
                        if (feature == attributeComponent.GetAttribute(IronAttributes.OnlineFeature).Value)
                        {
                            products.Add(kvp.Key);
                        }
                    }
                }
            }
            else
            {
                IAPStoreModel.LogStatic("no asmodee features found");
            }

            return products;
        }
    }
}
