/*
 * Greys the Valyrian Steel sword icon when the model's SwordToken child has its Routed attribute
 * set, and shows it white otherwise. The child's attribute is kept after the first lookup and
 * folded into the version, so a change to it also triggers a redraw.
 */
using Canis.attributes;
using solnerex.core.match;
using IronCanis.data.attributes;
using iron.util;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class ValyrianSteelIconRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private Image swordImage;

        ReadOnlyAttribute<bool?> swordTokenAttribute;

        protected override ulong version
        {
            // Adding the attribute's version to the base version makes the total change when
            // either the model or the token's routed flag changes; before the first lookup only
            // the base counts.
            get { return base.version + (swordTokenAttribute == null ? 0 : swordTokenAttribute.Version); }
        }

        protected override void dirtyUpdate()
        {
            // With no SwordToken child, the colour and cached attribute are left as they were.
            EntityComponent child = model.GetChildByName("SwordToken");
            if(child != null)
            {
                swordTokenAttribute = child.GetAttribute(IronAttributes.Routed);
                // A null value counts as false, so an unknown routed state shows the sword white.
                if(swordTokenAttribute.Value.GetValueOrDefault())
                {
                    swordImage.color = Color.gray;
                }
                else
                {
                    swordImage.color = Color.white;
                }
            }
        }
    }
}
