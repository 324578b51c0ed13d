// Stand-in for the Unity engine (UnityEngine.UI): GraphicRaycaster, which lets clicks reach a canvas while enabled.
namespace UnityEngine.UI
{
    public class GraphicRaycaster : Behaviour
    {
    }
}
