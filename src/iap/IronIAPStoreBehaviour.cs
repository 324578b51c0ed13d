/*
 * Configures the shared store behaviour for this game. The anonymous claim token and the commerce
 * URL come from Prefs, and the GoG catalog is a fixed JSON string. An initialization error is
 * shown in an OK prompt. After the base start-up, a coroutine polls every 2 seconds until both an
 * Asmodee user and a Galaxy user are logged in. It then calls refreshOwnedProducts once and stops.
 */
using System.Collections;
using solnerex.core.commands;
using solnerex.iap.gog;
using solnerex.iap.store;
using solnerex.iap.store.systemapi;
using gamelib.match.commands;
using iron.prefs;
using UnityEngine;

namespace iron.iap
{
    public class IronIAPStoreBehaviour : IAPStoreBehaviour
    {
        public override string AnonymousClaimToken =>
            Prefs.AnonymousClaimToken.Get();
        
        /// <summary>
        /// The two entries' archetypeID strings must stay equal to IronProducts.FeastForCrows and
        /// IronProducts.DanceWithDragons, or lookups by those IDs will not find them. The
        /// "gotdbg-affc" and "gotdbg-adwd" values match the keys used in
        /// IronProducts.GetAnalyticsDlcOwned.
        /// </summary>
        protected override string StaticGoGCatalogData =>
            "[{\"archetypeID\":\"2229999397666787289\",\"attributes\":[" +
            "{\"name\":100072,\"value\":{\"id\":\"affc.name\"},\"originalValue\":{\"id\":\"name\"}}," +
            "{\"name\":100073,\"value\":{\"id\":\"affc.description\"},\"originalValue\":{\"id\":\"affc.description\"}}," +
            "{\"name\":100074,\"value\":\"affc\",\"originalValue\":\"affc\"}," +
            "{\"name\":100075,\"value\":{\"USD\":499},\"originalValue\":{\"USD\":499}}," +
            "{\"name\":100067,\"value\":0,\"originalValue\":0}," +
            "{\"name\":100069,\"value\":\"YOUR_STORE_PRODUCT_ID_AFFC\",\"originalValue\":\"YOUR_STORE_PRODUCT_ID_AFFC\"}," +
            "{\"name\":100068,\"value\":\"YOUR_STORE_PRODUCT_ID_AFFC\",\"originalValue\":\"YOUR_STORE_PRODUCT_ID_AFFC\"}," +
            "{\"name\":400127,\"value\":\"gotdbg-affc\",\"originalValue\":\"gotdbg-affc\"}," +
            "{\"name\":100078,\"value\":0,\"originalValue\":0}]}," +
            "{\"archetypeID\":\"5493239248328644216\",\"attributes\":[" +
            "{\"name\":100072,\"value\":{\"id\":\"adwd.name\"},\"originalValue\":{\"id\":\"adwd.name\"}}," +
            "{\"name\":100073,\"value\":{\"id\":\"adwd.description\"},\"originalValue\":{\"id\":\"adwd.description\"}}," +
            "{\"name\":100074,\"value\":\"adwd\",\"originalValue\":\"adwd\"}," +
            "{\"name\":100075,\"value\":{\"USD\":499},\"originalValue\":{\"USD\":499}}," +
            "{\"name\":100067,\"value\":0,\"originalValue\":0}," +
            "{\"name\":100069,\"value\":\"YOUR_STORE_PRODUCT_ID_ADWD\",\"originalValue\":\"YOUR_STORE_PRODUCT_ID_ADWD\"}," +
            "{\"name\":100068,\"value\":\"YOUR_STORE_PRODUCT_ID_ADWD\",\"originalValue\":\"YOUR_STORE_PRODUCT_ID_ADWD\"}," +
            "{\"name\":400127,\"value\":\"gotdbg-adwd\",\"originalValue\":\"gotdbg-adwd\"}," +
            "{\"name\":100078,\"value\":0,\"originalValue\":0}]}]";
        
        protected override void Start()
        {
            // The base start-up runs before the login poll is started.
            base.Start();
            StartCoroutine(listenForAsmodeeLogin());
        }

        private IEnumerator listenForAsmodeeLogin()
        {
            while (true)
            {
                // Both logins are rechecked on every pass, and the refresh needs both to be true
                // on the same pass. If that never happens, polling continues for as long as the
                // coroutine runs.
                bool asmodeeLoggedIn = AsmodeeNet.Foundation.CoreApplication.Instance.OAuthGate.UserDetails != null;
                bool galaxyLoggedIn = Galaxy.Api.GalaxyInstance.User().IsLoggedOn();
                if (asmodeeLoggedIn && galaxyLoggedIn)
                {
                    Debug.Log($"listenForAsmodeeLogin loggedIn, refreshOwnedProducts");
                    refreshOwnedProducts();
                    yield break;
                }
                // Example: with checks at 0, 2, 4 and 6 seconds, a login completed at 5 seconds is
                // noticed at 6.
                yield return new WaitForSeconds(2f);
            }
        }

        protected override string getCommerceURL()
        {
            return Prefs.CommerceURL.Get();
        }

        protected override void initializedFailed(string error)
        {
            // The error text goes into a ShowOkPrompt command run through CommandUtil.
            CommandUtil.Execute(new ShowOkPrompt(error));
        }
    }
}
