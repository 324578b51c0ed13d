/*
 * Shows in the ship count text how many children of the model have IronType Boats, recounting on
 * each dirty update; with none it shows 0.
 */
using Canis;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.strategicview
{
    public class PortShipCountRenderer : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        [SerializeField]
        private TMP_Text shipCount;
        
        protected override void dirtyUpdate()
        {
            int relevantCard = 0;

            foreach (var zone in model.Children)
            {
                if (zone.GetAttribute(IronAttributes.IronType).Value == IronCanis.data.IronTypes.Boats)
                {
                    relevantCard++;
                }
            }

            //text update
            shipCount.text = relevantCard.ToString();
        }
    }
}
