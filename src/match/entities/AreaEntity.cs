/*
 * Binds an area view to its map area and shows that area's supply and power as icons. After
 * BaseEntity's Start waits for the match data to initialize, init scans the map's children for the
 * area whose Index attribute equals nodeLocation. It hands that area to this object's
 * SubscriptionProvider and switches the supply and power icon arrays on or off to show the counts.
 * The sea-bridge waypoint list is looked up by waypoint Index. Editor gizmos mark each child of
 * SeaBridgeParent.
 */
using UnityEngine;
using iron.match.renderers.area;
using System.Collections.Generic;
using iron.match.waypoints;
using IronCanis.data;
using solnerex.core.match;
using iron.attributes;
using IronCanis.data.attributes;

namespace iron.match.entities
{
    public class AreaEntity : BaseEntity
    {
        /// <summary>
        /// When left as NIL, init does nothing, so the provider gets no data and the icons keep
        /// their scene state.
        /// </summary>
        [SerializeField] private IronNodeIndex nodeLocation = IronNodeIndex.NIL;
        [SerializeField] private AreaUnitRenderer areaUnitRenderer;
        [SerializeField] private AreaCombatRenderer areaCombatRenderer;
        [SerializeField] private GameObject[] supplyIcons;
        [SerializeField] private GameObject[] powerIcons;
        [SerializeField] private Transform bannerAnchor;
        [SerializeField] private Transform powerFXAnchor;
        public Transform SeaBridgeParent;
        [SerializeField] private List<SeaBridgeWaypoint> waypoints;

        public AreaCombatRenderer AreaCombatRenderer => areaCombatRenderer;
        public Transform BannerAnchor => bannerAnchor;
        public Transform PowerFXAnchor => powerFXAnchor;

        public IronNodeIndex NodeLocation => nodeLocation;
        
        protected override void init(IronMatchData matchData)
        {
            if (nodeLocation != IronNodeIndex.NIL)
            {
                var map = matchData.AnimationEntities.Map;

                foreach (var area in map.Children)
                {
                    if (area.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value == nodeLocation)
                    {
                        GetComponent<SubscriptionProvider>().Data = area;

                        // A missing count counts as 0. With supply 2 and four icons, icons 0 and 1
                        // are shown and 2 and 3 hidden. A count above the array length simply
                        // shows every icon.
                        var supplyCount = area.GetAttribute(IronAttributes.Supply).Value ?? 0;
                        var powerCount = area.GetAttribute(IronAttributes.Power).Value ?? 0;

                        for (int i = 0; i < supplyIcons.Length; i++)
                        {
                            supplyIcons[i].SetActive(i < supplyCount);
                        }

                        for (int i = 0; i < powerIcons.Length; i++)
                        {
                            powerIcons[i].SetActive(i < powerCount);
                        }

                        // Only the first area with a matching index is used.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first waypoint with the given Index, or null when none
        /// matches.
        /// </summary>
        public SeaBridgeWaypoint GetWaypointByIndex(int index)
        {
            for(int i = 0; i < waypoints.Count; i++)
            {
                if(waypoints[i].Index == index)
                {
                    return waypoints[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the serialized list itself, so changes made by callers change this entity's
        /// waypoints.
        /// </summary>
        public List<SeaBridgeWaypoint> GetAllWaypoints()
        {
            return waypoints;
        }

        public AreaUnitRenderer AreaUnitRenderer
        {
            get { return areaUnitRenderer; }
        }

        /// <summary>
        /// Static, so every AreaEntity shares it. Green acts as a flag meaning "selected", and it
        /// overrides the per-waypoint colours.
        /// </summary>
        static Color gizmosColor = Color.blue;

        private void OnDrawGizmos()
        {
			for(int i = 0; i < SeaBridgeParent.childCount; i++)
			{
                Transform t = SeaBridgeParent.GetChild(i);
                // Unselected, land waypoints are drawn red and all others blue. Once green has
                // been set, the type check is skipped.
                if (gizmosColor != Color.green)
                {
                    gizmosColor = t.GetComponent<SeaBridgeWaypoint>().Type == SeaBridgeWaypoint.WaypointType.Land ? Color.red : Color.blue;
                }
                Gizmos.color = gizmosColor;
                Gizmos.DrawSphere(t.position, .1f);
			}

            // Reset after each pass so the next unselected draw falls back to type colours.
            gizmosColor = Color.blue;
        }

        private void OnDrawGizmosSelected()
        {
            gizmosColor = Color.green;
            // Sets green first so this shared draw pass paints every waypoint sphere green.
            OnDrawGizmos();
        }
    }
}
