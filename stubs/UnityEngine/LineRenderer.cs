// Stand-in for the Unity engine (UnityEngine): LineRenderer, a line through points; it holds them so what is drawn
// can be read back, with its width curve.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] newPositions)
        {
            positions = (Vector3[])newPositions.Clone();
        }

        public AnimationCurve widthCurve { get; set; }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }
}
