// Stand-in for the Unity engine (UnityEngine): the engine's random number source, named by the game's imports.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        /// <summary>
        /// Seeds the source: the same seed gives the same numbers.
        /// </summary>
        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        /// <summary>
        /// An int from min (included) to max (excluded).
        /// </summary>
        public static int Range(int min, int max)
        {
            return source.Next(min, max);
        }

        /// <summary>
        /// A float from min to max (both included).
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)source.NextDouble() * (max - min);
        }
    }
}
