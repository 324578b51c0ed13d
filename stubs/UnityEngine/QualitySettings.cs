// Stand-in for the Unity engine (UnityEngine): QualitySettings, the project's two quality levels.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 1;

        public static string[] names => new[] { "Low", "High" };

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }

        internal static void EngineReset()
        {
            level = 1;
        }
    }
}
