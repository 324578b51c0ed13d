/*
 * Scene marker for one waypoint, holding its area, index and sea or land type; its position is the
 * transform's. In the editor it draws a small sphere: green when selected, red for land, blue
 * otherwise.
 */
using IronCanis.data;
using iron.attributes;
using UnityEngine;

namespace iron.match.waypoints
{
    public class SeaBridgeWaypoint : MonoBehaviour
    {
        public enum WaypointType
        {
            None = 0,
            Sea,
            Land
        }

        public Vector3 WorldPosition => transform.position;

        [ReadOnlyProperty] public IronNodeIndex Location = (IronNodeIndex)(-1);

        public int Index;

        [SerializeField, ReadOnlyProperty]
        WaypointType waypointType;
        public WaypointType Type { get => waypointType; set => waypointType = value; }

        static Color gizmosColor = Color.blue;

		void OnDrawGizmos () {
            // The color is shared by all waypoints. OnDrawGizmosSelected sets green before calling
            // in, which keeps it green here, and the reset to blue afterwards stops the next
            // waypoint from drawing green.
            if (gizmosColor != Color.green)
            {
                gizmosColor = (Type == WaypointType.Land) ? Color.red : Color.blue;
            }
			Gizmos.color = gizmosColor;
			Gizmos.DrawSphere(WorldPosition, 0.1f);
            gizmosColor = Color.blue;
		}

        void OnDrawGizmosSelected()
        {
            gizmosColor = Color.green;
            OnDrawGizmos();
        }
    }
}
