/*
 * Sets the TextMoz tooltip key from the model's IronType: garrison and neutral force each have
 * their own key. Any other type, including a missing one, disables the TextMoz component instead
 * of setting a key.
 */
using Canis;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.moz;
using UnityEngine;

namespace iron.match.renderers.token
{
    public class GarrisonOrNeutralForceTooltipRenderer : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        private const string NeutralForceTooltip = "tooltip.neutralforce";
        private const string GarrisonTooltip = "tooltip.garrison";

        [SerializeField]
        private TextMoz textMoz;

        protected override void dirtyUpdate()
        {
            var unitType = model.GetAttribute(IronAttributes.IronType).Value ?? IronTypes.None;
            switch (unitType)
            {
                case IronTypes.Garrison:
                    textMoz.SetTooltip(GarrisonTooltip);
                    break;
                case IronTypes.Neutral:
                    textMoz.SetTooltip(NeutralForceTooltip);
                    break;
                default:
                    textMoz.enabled = false;
                    break;
            }
        }
    }
}
