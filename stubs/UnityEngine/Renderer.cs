// Stand-in for the Unity engine (UnityEngine): Renderer and MeshRenderer, which hold the material they draw with and
// their bounds (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private Material sharedMaterialField;

        [SerializeField]
        private Bounds boundsField;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => sharedMaterialField;
            set => sharedMaterialField = value;
        }

        public Bounds bounds
        {
            get => boundsField;
            set => boundsField = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
