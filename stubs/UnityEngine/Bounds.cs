// Stand-in for the Unity engine (UnityEngine): Bounds, Collider and BoxCollider (no physics runs).
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size / 2f;
        }

        public Vector3 center { get; set; }

        public Vector3 extents { get; set; }

        public Vector3 size => extents * 2f;

        public Vector3 min => center - extents;

        public Vector3 max => center + extents;

        // Grows the box to hold the other.
        public void Encapsulate(Bounds bounds)
        {
            Vector3 a = min, b = bounds.min, c = max, d = bounds.max;
            var newMin = new Vector3(System.MathF.Min(a.x, b.x), System.MathF.Min(a.y, b.y), System.MathF.Min(a.z, b.z));
            var newMax = new Vector3(System.MathF.Max(c.x, d.x), System.MathF.Max(c.y, d.y), System.MathF.Max(c.z, d.z));
            center = (newMin + newMax) * 0.5f;
            extents = (newMax - newMin) * 0.5f;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// The box is the transformed centre with a scaled size and ignores rotation, whereas
        /// Unity's world-space bounds enclose the rotated box.
        /// </summary>
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }
}
