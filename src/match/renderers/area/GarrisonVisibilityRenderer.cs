/*
 * Sets the animator's Garrison bool from whether the model's parent has a Garrison child. It runs
 * only when the model changes, not on data versions, and model.Parent must be non-null.
 */
using solnerex.core.match;
using iron.util;
using IronCanis.data;
using UnityEngine;

namespace iron.match.renderers.area
{
    public class GarrisonVisibilityRenderer : Subscriber<EntityComponent>
    {
        [SerializeField]
        private Animator animator;

        private static readonly int Garrison = Animator.StringToHash("Garrison");

        protected override void modelChanged()
        {
            base.modelChanged();
            if (model != null)
            {
                // A null model is skipped, leaving the last animator state untouched.
                animator.SetBool(Garrison, hasGarrison());
            }
        }

        private bool hasGarrison()
        {
            return model.Parent.GetChildByIronType(IronTypes.Garrison) != null;
        }
    }
}
