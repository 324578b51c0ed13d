// Stand-in for the Unity engine (UnityEngine): QualitySettings, the project's two quality levels. As the engine does, the
// level set is kept in the player prefs (saved at once), so the next run starts with it.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static string[] names => new[] { "Low", "High" };

        public static int GetQualityLevel() => PlayerPrefs.GetInt("UnityGraphicsQuality", 1);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            PlayerPrefs.SetInt("UnityGraphicsQuality", Mathf.Clamp(index, 0, names.Length - 1));
            PlayerPrefs.Save();
        }
    }
}
