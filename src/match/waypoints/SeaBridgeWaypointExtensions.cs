/*
 * Sorts a waypoint list in place by increasing distance from a point. It compares squared
 * magnitudes, which gives the same order as true distances without square roots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.waypoints
{
    public static class SeaBridgeWaypointExtensions
    {
        public static void SortByDistanceFromPoint(this List<SeaBridgeWaypoint> waypoints, Vector3 startPoint)
        {
            waypoints.Sort((w1, w2) =>
            {
                var distFromFirst = (w1.WorldPosition - startPoint).sqrMagnitude;
                var distFromSecond = (w2.WorldPosition - startPoint).sqrMagnitude;
                return distFromFirst.CompareTo(distFromSecond);
            });
        }
    }
}
