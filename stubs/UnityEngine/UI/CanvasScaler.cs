// Stand-in for the Unity engine's UI (UnityEngine.UI): CanvasScaler, the resolution a canvas is laid out for.
namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        [SerializeField]
        private Vector2 referenceResolutionField = new Vector2(800, 600);

        public Vector2 referenceResolution
        {
            get => referenceResolutionField;
            set => referenceResolutionField = value;
        }
    }
}
