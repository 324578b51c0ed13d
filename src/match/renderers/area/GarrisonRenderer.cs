/*
 * Plays a death animation on the garrison's castle or stronghold token instead of removing it at
 * once, and destroys it only when that animation reports it is finished. The anchor renderer is
 * picked from the area model's children: the stronghold renderer if a Stronghold child exists,
 * else the castle renderer if a Castle child exists. If the area has neither, the override returns
 * without triggering an animation or calling doDestroy.
 */
using solnerex.core.match;
using iron.match.ui;
using iron.util;
using IronBase.data;
using IronCanis.data;
using UnityEngine;

namespace iron.match.renderers.area
{
    public class GarrisonRenderer : AreaChildTypeRenderer
    {
        [SerializeField]
        private AreaChildTypeRenderer strongholdRenderer;
        
        [SerializeField]
        private AreaChildTypeRenderer castleRenderer;

        /// <summary>
        /// Hashed once for the class so each trigger call avoids a string lookup.
        /// </summary>
        private static readonly int GarrisonDeath = Animator.StringToHash("GarrisonDeath");

        protected override void destroyInstantiatedPrefab()
        {
            var instantiatedAnchor = getInstantiatedAnchorPrefab();
            if (instantiatedAnchor != null)
            {
                var anchorAnimator = instantiatedAnchor.InstantiatedPrefab.GetComponent<Animator>();
                var animationEvent = anchorAnimator.GetComponent<DeathAnimationEvents>();
                // doDestroy is subscribed before the trigger fires, so the completion event raised
                // at the end of the animation always finds the handler in place.
                animationEvent.OnAnimationComplete += this.doDestroy;
                anchorAnimator.SetTrigger(GarrisonDeath);
            }
        }

        /// <summary>
        /// Finds the anchor instance that has been instantiated, corresponding to this token renderer.
        /// </summary>
        private AreaChildTypeRenderer getInstantiatedAnchorPrefab()
        {
            // The stronghold is checked first, so an area holding both building types uses the
            // stronghold renderer.
            if (isGarrisonForStronghold())
            {
                return strongholdRenderer;
            }
            else if (isGarrisonForCastle())
            {
                return castleRenderer;
            }
            
            return null;
        }

        private bool isGarrisonForCastle()
        {
            return model.GetChildByIronType(IronTypes.Castle) != null;
        }

        private bool isGarrisonForStronghold()
        {
            return model.GetChildByIronType(IronTypes.Stronghold) != null;
        }
    }
}
