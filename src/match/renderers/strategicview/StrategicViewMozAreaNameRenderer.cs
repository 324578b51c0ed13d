/*
 * Writes an area's display name; for a port this is a localized phrase built from the parent
 * area's name.
 */
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;
using Canis.attributes;
using Canis.utils.localization;


namespace iron.match.renderers.strategicview
{
    public class StrategicViewMozAreaNameRenderer : VersionedSubscriber<EntityComponent> {
        [SerializeField]
        private TMP_Text nameText = null;
        
        protected override void dirtyUpdate() {
            var ironType = model.GetAttribute(IronAttributes.IronType).Value;
            // A port takes its name from its parent entity through the "tooltip.strategic.port"
            // key, while every other type shows its own Name attribute.
            if (ironType == IronTypes.IronPort) {
                var portArea = model.Parent.GetAttribute(Canis.attributes.TCAttributes.Name).Value;
                nameText.text = L.LT("tooltip.strategic.port", portArea);
            } else {
                nameText.text = model.GetAttribute(Canis.attributes.TCAttributes.Name).Value;
            }
        }
    }
}
