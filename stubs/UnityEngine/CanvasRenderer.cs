// Stand-in for the Unity engine (UnityEngine): CanvasRenderer, which holds the mesh and texture a UI element draws.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        public Mesh mesh { get; private set; }

        public void SetMesh(Mesh newMesh) => mesh = newMesh;

        public void SetMaterial(Material material, Texture texture)
        {
        }

        public Texture texture { get; private set; }

        public void SetTexture(Texture newTexture) => texture = newTexture;

        public void Clear() => mesh = null;
    }
}
