/*
 * Postpones destroying a neutral force token until its Death animation finishes. The base
 * doDestroy is subscribed to the prefab's DeathAnimationEvents callback before the Death trigger
 * is set, so completion always finds the handler.
 */
using UnityEngine;

namespace iron.match.renderers.area
{
    /// <summary>
    /// Squad or Sloop token renderer.
    /// </summary>
    public class NeutralForceTokenRenderer : AreaChildTypeRenderer
    {
        private static readonly int Death = Animator.StringToHash("Death");
        
        protected override void destroyInstantiatedPrefab()
        {
            Animator tokenAnimator = instantiatedPrefab.GetComponent<Animator>();
            var animationEvent =  instantiatedPrefab.GetComponent<DeathAnimationEvents>();
            animationEvent.OnAnimationComplete += this.doDestroy;
            tokenAnimator.SetTrigger(Death);
        }
    }
}
