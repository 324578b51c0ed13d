/*
 * Serializable description of a sea bridge route: a land area, an ordered list of sea areas and a
 * second land area, each with waypoint indices inside that area. Key identifies the route in a
 * registry. Flatten and GetPathRegions both list areas in land, seas, land order, so their
 * positions line up and their length equals GetRegionCount.
 */
using System;
using System.Collections.Generic;
using IronCanis.data;
using UnityEngine;

namespace iron.match.waypoints
{
    [Serializable]
    public class SeaBridgePathData {

        public string Key;

        [Serializable]
        public class WaypointData
        {
            /// <summary>
            /// Defaults to the value -1 until set in the inspector.
            /// </summary>
            public IronNodeIndex Area = (IronNodeIndex)(-1);

            /// <summary>
            /// Indices that SeaBridgePath resolves through the area's GetWaypointByIndex, in list
            /// order or reversed.
            /// </summary>
            public List<int> Waypoints;
        }

        [Header("First area that the path starts or ends in")]
        [SerializeField]
        WaypointData landAreaOneWaypoints;

        [Header("Sea area waypoints")]
        [SerializeField]
        List<WaypointData> seaAreasWaypoints;

        [Header("Second area that the path starts or ends in")]
        [SerializeField]
        WaypointData landAreaTwoWaypoints;

        public int GetRegionCount()
        {
            return seaAreasWaypoints.Count + 2; // add 2 for land regions
        }

        public List<IronNodeIndex> GetPathRegions()
        {
            var regions = new List<IronNodeIndex>(GetRegionCount());
            regions.Add(landAreaOneWaypoints.Area);
            for (var i = 0; i < seaAreasWaypoints.Count; ++i)
            {
                regions.Add(seaAreasWaypoints[i].Area);
            }
            regions.Add(landAreaTwoWaypoints.Area);
            return regions;
        }

        public List<WaypointData> Flatten()
        {
            var regions = new List<WaypointData>(seaAreasWaypoints.Count + 2)
            {
                landAreaOneWaypoints
            };
            regions.AddRange(seaAreasWaypoints);
            regions.Add(landAreaTwoWaypoints);
            return regions;
        }
    }
}
