/*
 * Copies the waypoints of a calculated SeaBridgePath, in order, into this object's LineRenderer,
 * raising each one by yOffset.
 */
using UnityEngine;

namespace iron.match.waypoints
{
    [RequireComponent(typeof(LineRenderer))]
    public class SeaBridgePathRenderer : MonoBehaviour
    {
        [SerializeField]
        float yOffset = 0.1f;

        LineRenderer lineRenderer;

        void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();
        }

        public void RenderSeaBridge(SeaBridgePath path)
        {
            // Fetches the renderer here too, in case this runs before Awake.
            lineRenderer = lineRenderer ?? GetComponent<LineRenderer>();
            // Setting the count first keeps each SetPosition index from 0 to Count-1 in range. The
            // path must already be calculated.
            lineRenderer.positionCount = path.NodeList.Count;

            // render the path based on the computed nodes and assign
            // a y offset.
            var nodes = path.NodeList.First;

            var i = 0;
            while (nodes != null) 
            {
                var pos = nodes.Value.WorldPosition;
                pos.y += yOffset;
                lineRenderer.SetPosition(i, pos);
                nodes = nodes.Next;
                ++i;
            }
        }
    }
}
