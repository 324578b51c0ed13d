// Stand-in for the Unity engine (UnityEngine): Canvas, the root of a UI branch (nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
