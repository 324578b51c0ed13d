// Stand-in for the Unity engine (UnityEngine): the engine's random number source, named by the game's imports.
namespace UnityEngine
{
    public static class Random
    {
    }
}
