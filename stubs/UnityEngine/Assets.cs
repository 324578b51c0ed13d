// Stand-in for the Unity engine (UnityEngine): asset types that are blank placeholders (nothing is drawn or played).
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
    }
}
