/*
 * Fills the two DLC subscription providers once the store is ready, and does this again on every
 * enable. While the store is still initializing, the Spinner bool is set on the animator of each
 * enabled provider. The coroutine checks Initialized once per frame. When the store is ready, it
 * clears the spinners and shows or hides each provider by its IronProducts flag. Each enabled
 * provider then receives a DataComposition wrapping its IAPProduct.
 */
using System.Collections;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.iap;
using solnerex.iap.store;
using UnityEngine;

namespace iron.iap
{
    public class IronProductInitializer : MonoBehaviour
    {
        private static readonly int Spinner = Animator.StringToHash("Spinner");

        [SerializeField] private SubscriptionProvider adwdProvider;
        [SerializeField] private SubscriptionProvider affcProvider;

        private void OnEnable()
        {
            // Because this runs on every enable, re-enabling repeats the wait and replaces each
            // provider's Data.
            StartCoroutine(waitAndSetProductData());
        }

        private IEnumerator waitAndSetProductData()
        {
            IAPStoreBehaviour storeBehaviour = Finder.FindOrThrow<IAPStoreBehaviour>();

            // Reading Initialized up front means no spinner appears when the store is already
            // ready. In that case the loop body never runs and the data is set in the same frame.
            bool initialized = storeBehaviour.Initialized;
            if (!initialized)
            {
                enableSpinners();
            }

            while (!initialized)
            {
                initialized = storeBehaviour.Initialized;
                // Waits one frame between checks.
                yield return null;
            }
            
            disableSpinners();
            
            // Hide providers for disabled feature.
            adwdProvider.gameObject.SetActive(IronProducts.SOLNEREX_ENABLED);
            if (IronProducts.SOLNEREX_ENABLED)
            {
                setProductData(adwdProvider, IronProducts.DanceWithDragons);
            }
            
            affcProvider.gameObject.SetActive(IronProducts.AFFC_ENABLED);
            if (IronProducts.AFFC_ENABLED)
            {
                setProductData(affcProvider, IronProducts.FeastForCrows);
            }
        }

        private void enableSpinners()
        {
            if (IronProducts.SOLNEREX_ENABLED)
            {
                toggleSpinner(adwdProvider, true);
            }
            if (IronProducts.AFFC_ENABLED)
            {
                toggleSpinner(affcProvider, true);
            }
        }
        
        private void disableSpinners()
        {
            if (IronProducts.SOLNEREX_ENABLED)
            {
                toggleSpinner(adwdProvider, false);
            }
            if (IronProducts.AFFC_ENABLED)
            {
                toggleSpinner(affcProvider, false);
            }
        }
        
        private void toggleSpinner(SubscriptionProvider provider, bool enabled)
        {
            // A provider without an Animator is skipped silently.
            Animator animator = provider.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetBool(Spinner, enabled);
            }
        }

        private void setProductData(SubscriptionProvider provider, ArchetypeID id)
        {
            IAPProduct product = Finder.FindOrThrow<IAPStoreBehaviour>().GetProduct(id);
            // When the store has no product for this ID, the provider keeps whatever Data it had
            // before.
            if (product == null)
            {
                return;
            }
        
            DataComposition compiledProductData = new DataComposition(new IAPProductDataComponent(product)); 
            provider.Data = compiledProductData;
        }
    }
}
