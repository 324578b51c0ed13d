// Stand-in for the Unity engine (UnityEngine): Gizmos, the editor's scene-view drawing (no editor here: the colour
// is held, shapes are not drawn).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
