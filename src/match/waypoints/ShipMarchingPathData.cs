/*
 * Serializable route for a ship moving between two sea areas, holding waypoint indices in the
 * starting and ending sea plus a Key for registry lookup. Flatten returns exactly these two
 * entries, start first, and SeaBridgePath walks them forward or reversed.
 */
using System;
using System.Collections.Generic;
using IronCanis.data;
using UnityEngine;

namespace iron.match.waypoints
{
    [Serializable]
    public class ShipMarchingPathData
    {
        public string Key;

        [Serializable]
        public class WaypointData
        {
            public IronNodeIndex Area = (IronNodeIndex)(-1);

            public List<int> Waypoints;
        }

        [Header("Starting sea area waypoints")]
        [SerializeField]
        WaypointData startingSeaWaypoints;

        [Header("Ending sea area waypoints")]
        [SerializeField]
        WaypointData endingSeaWaypoints;

        public List<WaypointData> Flatten()
        {
            return new List<WaypointData> { startingSeaWaypoints, endingSeaWaypoints };
        }
    }
}
