/*
 * Shows or hides the source and discarded card views of a discarded-card presentation, and mirrors
 * that state into an animator's NoEffect flag. It also exposes the three subscription providers so
 * callers can fill them.
 */
using UnityEngine;

namespace iron.match.fx
{
    public class DiscardedCardPresent : MonoBehaviour
    {
        [SerializeField] private SubscriptionProvider descriptionProvider;
        [SerializeField] private SubscriptionProvider sourceProvider;
        [SerializeField] private SubscriptionProvider discardedProvider;
        [SerializeField] private Animator animator;

        public SubscriptionProvider DescriptionProvider => descriptionProvider;
        public SubscriptionProvider SourceProvider => sourceProvider;
        public SubscriptionProvider DiscardedProvider => discardedProvider;

        /// <summary>
        /// The name is hashed once per type, so SetBool does not rehash the parameter name on each
        /// call.
        /// </summary>
        private static readonly int NoEffect = Animator.StringToHash("NoEffect");

        public void DisableCards()
        {
            sourceProvider.gameObject.SetActive(false);
            discardedProvider.gameObject.SetActive(false);
            // The animator is optional; the two card views are toggled whether or not it is
            // assigned.
            if (animator != null)
            {
                animator.SetBool(NoEffect, true);
            }
        }

        public void EnableCards()
        {
            sourceProvider.gameObject.SetActive(true);
            discardedProvider.gameObject.SetActive(true);
            if (animator != null)
            {
                animator.SetBool(NoEffect, false);
            }
        }
    }
}
