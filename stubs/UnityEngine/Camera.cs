// Stand-in for the Unity engine (UnityEngine): Camera, a perspective camera filling the screen (nothing is drawn), with
// Ray and Plane for the projections it is used for.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public float fieldOfView { get; set; } = 60f;

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * viewportDirection(position));

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float tanHalf = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * tanHalf * aspect) + 1f) / 2f, (local.y / (local.z * tanHalf) + 1f) / 2f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        // The world point at the viewport point, z in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * (viewportDirection(position) * position.z);

        // The camera-space direction through the viewport point, at depth 1.
        private Vector3 viewportDirection(Vector3 position)
        {
            float tanHalf = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3((2f * position.x - 1f) * tanHalf * aspect, (2f * position.y - 1f) * tanHalf, 1f);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        private readonly Vector3 normal;
        private readonly float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        // The distance along the ray to the plane; false when the ray is parallel or points away.
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = -(Vector3.Dot(ray.origin, normal) + distance) / along;
            return enter > 0f;
        }
    }
}
