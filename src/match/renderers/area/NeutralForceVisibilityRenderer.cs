/*
 * On each dirty update, shows a Sloop's GameObject only while it has a strength attribute above
 * zero. Models of any other type return early, so their active state is never changed here.
 */
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.area
{
    public class NeutralForceVisibilityRenderer : VersionedSubscriber<EntityComponent>
    {
        protected override void dirtyUpdate()
        {
            // get the iron type safely
            bool isSloop = model.GetAttribute(IronAttributes.IronType).Value == IronTypes.Sloop;
            if (!isSloop) { return; }
            
            var strength = model.GetAttribute(IronAttributes.Strength);
            gameObject.SetActive(strength != null && strength.Value > 0);
        }
    }
}
