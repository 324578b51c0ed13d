/*
 * Shows the player's supply as the current value followed by a slash, then the value after
 * reconciliation, colored by the direction of change. The attributes are fetched in modelChanged
 * and read on each dirty update.
 */
using System;
using Canis.attributes;
using Canis.utils.localization;
using com.daysofwonder.async;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data.attributes;
using IronCanis.match;
using iron.match.online;
using Object = System.Object;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class PlayerSupplyRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] private TMP_Text currentlySupply;
        [SerializeField] private TMP_Text postReconcileSupply;
        [SerializeField] private Color supplyIncreaseColor = Color.green;
        [SerializeField] private Color supplyDecreaseColor = Color.red;
        
        private ReadOnlyAttribute<int?> supplyAttr;
        private ReadOnlyAttribute<int?> postSupplyAttr;
        
        protected override void modelChanged() 
        {
            base.modelChanged();
            supplyAttr = model.GetAttribute(IronAttributes.Supply);
            postSupplyAttr = model.GetAttribute(IronAttributes.SupplyAfterReconciliation);
        }
        
        protected override void dirtyUpdate()
        {
            currentlySupply.text = supplyAttr.ValueAsString + "/";
            // Without a post-reconciliation value, the current supply is shown again and the color
            // stays white.
            int? supplyAfter = postSupplyAttr.Value ?? supplyAttr.Value;
            postReconcileSupply.text = supplyAfter.ToString();
            
            // Example: supply 4 with 6 after reconciliation gives "4/" and "6" in the increase
            // color, while 4 and 3 gives the decrease color. A null supply compares false both
            // ways and leaves the text white.
            if (supplyAfter > supplyAttr.Value)
            {
                postReconcileSupply.color = supplyIncreaseColor;
            }
            else if (supplyAfter < supplyAttr.Value)
            {
                postReconcileSupply.color = supplyDecreaseColor;
            }
            else
            {
                postReconcileSupply.color = Color.white;
            }
        }

        /// <summary>
        /// If supplyAttr is null, the lifted sum is null and the version falls back to 0.
        /// </summary>
        protected override ulong version => (supplyAttr?.Version + postSupplyAttr.Version) ?? 0;
    }
}
