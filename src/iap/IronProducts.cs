/*
 * Holds the feature flags and archetype IDs of the two DLC products. OwnsProduct sends a product
 * to the ownership check for its ID through IAPStoreBehaviour.UserOwnsProduct.
 * GetAnalyticsDlcOwned packs both ownership results into an analytics property bag.
 */
using System.Collections.Generic;
using Canis.json;
using Canis.utils.ids;
using solnerex.core;
using solnerex.iap.store;

namespace iron.iap
{
    public static class IronProducts
    {
        /// <summary>
        /// These are mutable statics, and IronProductInitializer reads them on each enable.
        /// </summary>
        public static bool AFFC_ENABLED = true;
        public static bool SOLNEREX_ENABLED = true;

        /// <summary>
        /// These ID strings must match the archetypeID entries in IronIAPStoreBehaviour's catalog
        /// JSON.
        /// </summary>
        public static ArchetypeID DanceWithDragons = new ArchetypeID("5493239248328644216");
        public static ArchetypeID FeastForCrows = new ArchetypeID("2229999397666787289");
        
        public static bool OwnsProduct(IAPProduct product)
        {
            ArchetypeID productID = product.ArchetypeID;
            if (productID == DanceWithDragons)
            {
                return OwnsDanceWithDragons();
            }

            if (productID == FeastForCrows)
            {
                return OwnsFeastForCrows();
            }

            // Any other ID counts as not owned, whatever the store reports.
            return false;
        }

        public static bool OwnsDanceWithDragons()
        {
            return Finder.FindOrThrow<IAPStoreBehaviour>().UserOwnsProduct(DanceWithDragons);
        }

        public static bool OwnsFeastForCrows()
        {
            return Finder.FindOrThrow<IAPStoreBehaviour>().UserOwnsProduct(FeastForCrows);
        }

        public static Dictionary<string, object> GetAnalyticsDlcOwned()
        {
            var result = new Dictionary<string, bool>();
            result["gotdbg-affc"] = OwnsFeastForCrows();
            result["gotdbg-adwd"] = OwnsDanceWithDragons();
            var properties = new Dictionary<string, object>();
            // "dlc_owned" holds the single string produced by JSON.ToJSON from the bool map, not
            // the map itself.
            properties.Add("dlc_owned", JSON.ToJSON(result));
            return properties;
        }
    }
}
