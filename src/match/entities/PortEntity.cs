/*
 * Binds a port view to the port of its parent map area, in two steps. First it finds the map child
 * whose Index attribute equals parentNodeLocation. Then it takes the first child of that area
 * whose IronType is Port and hands it to the SubscriptionProvider. If either step finds nothing,
 * or the location is NIL, the provider gets no data. The renderers and the power FX anchor are
 * only passed through for other components to use.
 */
using UnityEngine;
using iron.match.renderers.area;
using IronCanis.data;
using solnerex.core.match;
using iron.attributes;
using IronCanis.data.attributes;

namespace iron.match.entities
{
  	public class PortEntity : BaseEntity
	{
		[SerializeField] private IronNodeIndex parentNodeLocation = IronNodeIndex.NIL;
        [SerializeField] private AreaUnitRenderer areaUnitRenderer;
        [SerializeField] private AreaCombatRenderer areaCombatRenderer;
        [SerializeField] private Transform powerFXAnchor;
        
        public AreaCombatRenderer AreaCombatRenderer => areaCombatRenderer;
        public Transform PowerFXAnchor => powerFXAnchor;
		public IronNodeIndex ParentNodeLocation => parentNodeLocation;
        
        protected override void init(IronMatchData matchData)
        {
            if (parentNodeLocation != IronNodeIndex.NIL)
            {
                var map = matchData.AnimationEntities.Map;

                // Stays null when no area has the parent index, which skips the port search below.
                EntityComponent parentLocationData = null;
                foreach (var location in map.Children)
                {
                    IronNodeIndex? node = location.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value;
                    if (node == parentNodeLocation)
                    {
                        parentLocationData = location;
                        break;
                    }
                }

                if (parentLocationData != null)
                {
                    foreach (var port in parentLocationData.Children)
                    {
                        // Children without an IronType attribute read as null and never match
                        // Port.
                        IronTypes? ironType = port.GetAttribute<IronTypes?>(IronAttributes.IronType).Value;
                        if (ironType == IronTypes.Port)
                        {
                            GetComponent<SubscriptionProvider>().Data = port;
                            break;
                        }
                    }
                }
            }
        }
        
        public AreaUnitRenderer AreaUnitRenderer
        {
            get { return areaUnitRenderer; }
        }
    }
}
