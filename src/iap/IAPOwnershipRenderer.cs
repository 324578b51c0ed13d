/*
 * Drives the PlayerOwns animator bool from whether the player owns the bound product. Each read of
 * version asks IronProducts.OwnsProduct again. The counter changes only when ownership flips, and
 * dirtyUpdate copies the cached isOwned into the animator.
 */
using solnerex.iap.store;
using solnerex.iap.data.attributes;
using UnityEngine;

namespace iron.iap
{
    public class IAPOwnershipRenderer : VersionedSubscriber<IAPProductDataComponent>
    {
        [SerializeField] private Animator animator;

        private bool isOwned;
        private ulong _version;
        
        protected override ulong version
        {
            get
            {
                // isOwned starts false, so a product that is already owned on the first read moves
                // _version from 0 to 1.
                bool newOwned = IronProducts.OwnsProduct(model.product);
                
                if (isOwned != newOwned)
                {
                    Debug.Log($"[IAPOwnershipRenderer] product: {model.product} version: {_version} isOwned: {isOwned} newOwned: {newOwned}");
                    
                    isOwned = newOwned;
                    _version++;
                }
                
                return _version;
            }
        }

        protected override void dirtyUpdate()
        {
            Debug.Log($"[IAPOwnershipRenderer] dirtyUpdate {isOwned}");
            animator.SetBool(PlayersOwns, isOwned);
        }
        
        private static readonly int PlayersOwns = Animator.StringToHash("PlayerOwns");
    }
}
