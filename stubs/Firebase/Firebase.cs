// Stand-in for the analytics SDK (Firebase): dependency check and collection flag, no service.
using System.Threading.Tasks;

namespace Firebase
{
    /// <summary>
    /// Dependencies always check out as Available at once, whereas Firebase can report them
    /// missing.
    /// </summary>
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static bool AnalyticsCollectionEnabled { get; private set; }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            AnalyticsCollectionEnabled = enabled;
        }
    }
}
