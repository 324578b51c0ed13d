/*
 * Builds an ordered linked list of SeaBridgeWaypoints across a sequence of area entities. The
 * constructor used picks the strategy: sea bridge data, ship marching data, or a start point for a
 * greedy walk toward each next region. CalculatePath must run before NodeList, PathHead, PathTail
 * or GetNextWaypoint, because only it creates the list. GetNextWaypoint then steps a cursor
 * through the result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using iron.match.entities;
using UnityEngine;
 
namespace iron.match.waypoints
{
    public class SeaBridgePath
    {
        readonly List<AreaEntity> regions;

        readonly SeaBridgePathData seaBridgePathData;

        readonly ShipMarchingPathData shipMarchingPathData;

        /// <summary>
        /// The cursor for GetNextWaypoint. It is null before the first call and again after passing
        /// the tail.
        /// </summary>
        LinkedListNode<SeaBridgeWaypoint> head;

        LinkedList<SeaBridgeWaypoint> path;

        public LinkedList<SeaBridgeWaypoint> NodeList => path;

        public LinkedListNode<SeaBridgeWaypoint> PathHead => path.First;

        public LinkedListNode<SeaBridgeWaypoint> PathTail => path.Last;

        Vector3 startPoint;

        public SeaBridgePath(List<AreaEntity> regions, SeaBridgePathData seaBridgePathData)
        {
            this.regions = regions;
            this.seaBridgePathData = seaBridgePathData;
        }

        public SeaBridgePath(List<AreaEntity> regions, ShipMarchingPathData shipMarchingPathData)
        {
            this.regions = regions;
            this.shipMarchingPathData = shipMarchingPathData;
        }

        public SeaBridgePath(List<AreaEntity> regions, Vector3 startPoint)
        {
            this.regions = regions;
            this.startPoint = startPoint;
        }

        public bool CalculatePath()
        {
            if (seaBridgePathData != null)
            {
                return calculateExplicitSeaBridgePath();
            }

            if (shipMarchingPathData != null)
            {
                return calculateExplicitShipMarchingPath();
            }

            return calculateShortestPath();
        }

        bool calculateExplicitShipMarchingPath()
        {
            path = new LinkedList<SeaBridgeWaypoint>();
            var waypointDatas = shipMarchingPathData.Flatten();
            // When the first region matches the last data entry, the regions run opposite to the
            // data, so both the entries and each entry's waypoint list are read back to front.
            var isReversed = regions.First().NodeLocation == waypointDatas.Last().Area;

            // The data is indexed by region position, so there must be at least as many data
            // entries as regions. Ship marching data always has two entries.
            for (var i = 0; i < regions.Count; i++)
            {
                var index = (isReversed) ? regions.Count - 1 - i : i;
                var waypointData = waypointDatas[index];
                var area = regions[i];

                // A mismatch returns false, and the path keeps whatever was added before it.
                if (area.NodeLocation != waypointData.Area)
                {
                    Debug.LogError($"[SeaBridgePath] Found area mismatch between {area.NodeLocation} and {waypointData.Area}");
                    return false;
                }

                for (var j = 0; j < waypointData.Waypoints.Count; ++j)
                {
                    var waypointIndex = (isReversed) ? waypointData.Waypoints.Count - 1 - j : j;
                    var waypoint = waypointData.Waypoints[waypointIndex];
                    // The data stores per-area indices, which the area resolves into waypoint
                    // objects.
                    var seaRoutePoint = area.GetWaypointByIndex(waypoint);
                    path.AddLast(seaRoutePoint);
                }
            }

            return true;
        }

        /// <summary>
        /// Same walk as the ship marching version, over land, sea and land entries.
        /// </summary>
        bool calculateExplicitSeaBridgePath()
        {
            path = new LinkedList<SeaBridgeWaypoint>();
            var waypointDatas = seaBridgePathData.Flatten();
            var isReversed = regions.First().NodeLocation == waypointDatas.Last().Area;

            for (var i = 0; i < regions.Count; i++)
            {
                var index = (isReversed) ? regions.Count - 1 - i : i;
                var waypointData = waypointDatas[index];
                var area = regions[i];
 
                if (area.NodeLocation != waypointData.Area)
                {
                    Debug.LogError($"[SeaBridgePath] Found area mismatch between {area.NodeLocation} and {waypointData.Area}");
                    return false;
                }

                for (var j = 0; j < waypointData.Waypoints.Count; ++j)
                {
                    var waypointIndex = (isReversed) ? waypointData.Waypoints.Count - 1 - j : j;
                    var waypoint = waypointData.Waypoints[waypointIndex];
                    var seaRoutePoint = area.GetWaypointByIndex(waypoint);
                    path.AddLast(seaRoutePoint);
                }
            }

            return true;
        }

        /// <summary>
        /// For each region that has a successor, takes the successor's waypoint nearest startPoint
        /// as the target. It then appends intermediate waypoints from the current region, followed
        /// by the target. A single region produces an empty path, and startPoint itself is never
        /// added.
        /// </summary>
        bool calculateShortestPath()
        {
            path = new LinkedList<SeaBridgeWaypoint>();

            for (var i = 0; i < regions.Count; i++)
            {
                // get source waypoints
                var sourceWaypoints = regions[i].GetAllWaypoints();

                // get next region (but check if we're at the end)
                var nextRegion = (i + 1 < regions.Count) ? regions[i + 1] : null;
                if (nextRegion != null)
                {
                    // get destination waypoints and sort by closest distance
                    var nextRegionWaypoints = nextRegion.GetAllWaypoints();
                    // Sorting puts the nearest waypoint at index 0. An empty next region makes
                    // that index out of range.
                    nextRegionWaypoints.SortByDistanceFromPoint(startPoint);

                    var nextRegionWaypoint = nextRegionWaypoints[0];
                    findNextWaypointInPath(sourceWaypoints, nextRegionWaypoint);
                    // The next region's search starts from the target just reached, replacing the
                    // startPoint set during recursion.
                    startPoint = nextRegionWaypoint.WorldPosition;
                }
            }

            return true;
        }

        /// <summary>
        /// A candidate is a waypoint of the current region that does not sit exactly at startPoint
        /// and is closer to both startPoint and the target than startPoint is to the target. Each
        /// step moves startPoint onto a candidate that is strictly nearer the target, so the
        /// recursion ends once none qualify and the target is appended.
        /// </summary>
        void findNextWaypointInPath(List<SeaBridgeWaypoint> waypoints, SeaBridgeWaypoint nextRegionWaypoint)
        {
            var selfToNextRegionWaypointDistance = Vector3.Distance(startPoint, nextRegionWaypoint.WorldPosition);
            var filteredWaypoints = new List<SeaBridgeWaypoint>();
            for (var i = 0; i < waypoints.Count; i++)
            {
                var waypoint = waypoints[i];
                var distFromSource = Vector3.Distance(startPoint, waypoint.WorldPosition);
                var distToSource = Vector3.Distance(waypoint.WorldPosition, nextRegionWaypoint.WorldPosition);

                if (distFromSource > 0 && distFromSource < selfToNextRegionWaypointDistance
                    && distToSource < selfToNextRegionWaypointDistance)
                {
                    filteredWaypoints.Add(waypoint);
                }
            }

            // if we can't find a way to get to the next waypoint, let's just directly move to it
            if (CollectionUtil.IsEmpty(filteredWaypoints))
            {
                path.AddLast(nextRegionWaypoint);
                return;
            }

            // find closest waypoint as the next point in the path
            var nextWaypoint = filteredWaypoints[0];
            for (var i = 0; i < filteredWaypoints.Count; i++)
            {
                var candidateWaypoint = filteredWaypoints[i];

                var distToExisting = Vector3.Distance(candidateWaypoint.WorldPosition, nextWaypoint.WorldPosition);
                var distToNextRegion = Vector3.Distance(candidateWaypoint.WorldPosition, nextRegionWaypoint.WorldPosition);
                // A candidate replaces the current pick when it is nearer to startPoint than to
                // the pick.
                if (Vector3.Distance(startPoint, candidateWaypoint.WorldPosition) < distToExisting
                    && distToNextRegion < selfToNextRegionWaypointDistance)
                {
                    nextWaypoint = candidateWaypoint;
                }
            }

            // add this as the next position and repeat on next waypoint
            path.AddLast(nextWaypoint);
            startPoint = nextWaypoint.WorldPosition;

            findNextWaypointInPath(waypoints, nextRegionWaypoint);
        }

        #region StepController
        public SeaBridgeWaypoint GetNextWaypoint()
        {
            // The first call returns the first node and later calls advance. Past the tail the
            // call returns null, and because head is then null, the next call starts again at the
            // first node.
            if (head == null) head = path.First;
            else head = head.Next;

            return head?.Value;
        }
        #endregion
    }
}
