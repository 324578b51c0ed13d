/*
 * Binds a strategic-view element either to the map area whose Index equals nodeLocation, or, when
 * isPort is set, to that area's first Port child. It does nothing while nodeLocation is NIL.
 */
using UnityEngine;
using IronCanis.data.attributes;
using IronCanis.data;
using solnerex.core.match;

namespace iron.match.entities
{
    public class StrategicViewAreaEntity : BaseEntity
    {
        [SerializeField] private IronNodeIndex nodeLocation = IronNodeIndex.NIL;
        [SerializeField] private bool isPort;
        protected override void init(IronMatchData matchData)
        {
            if (nodeLocation != IronNodeIndex.NIL)
            {
                if (isPort)
                {
                    EntityComponent areaParent = getAreaEntityComponent(matchData);

                    // Returns after the first port found, so later ports are ignored. If the area
                    // has no port, nothing is bound.
                    foreach (var port in areaParent.Children)
                    {
                        var typeAttribute = port.GetAttribute<IronTypes?>(IronAttributes.IronType).Value;
                        if(typeAttribute == IronTypes.Port)
                        {
                            GetComponent<SubscriptionProvider>().Data = port;
                            return;
                        }
                    }
                    
                }
                else
                {
                    // Assigns whatever the search returns, which is null when no area has this
                    // index.
                    GetComponent<SubscriptionProvider>().Data = getAreaEntityComponent(matchData);
                }
            }
        }
        
        /// <summary>
        /// Linear scan of the map's children. It returns the first area whose Index matches
        /// nodeLocation, or null.
        /// </summary>
        private EntityComponent getAreaEntityComponent(IronMatchData matchData)
        {
            var map = matchData.AnimationEntities.Map;

            foreach (var area in map.Children)
            {
                if (area.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value == nodeLocation)
                {
                    return area;
                }
            }

            return null;
        }
        
    }
}
