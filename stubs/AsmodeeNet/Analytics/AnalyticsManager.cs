// Stand-in for the publisher SDK (AsmodeeNet): analytics that record and print each event instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsmodeeNet.Analytics
{
    public class AnalyticsManager
    {
        public readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
        public readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();

        private readonly List<object> contexts = new List<object>();

        public void AddContext(object context)
        {
            contexts.Add(context);
        }

        public bool HasContext<T>()
        {
            return contexts.OfType<T>().Any();
        }

        public void SetPushPlatform(string platform) => UserProperties["push_platform"] = platform;

        public void SetVersionBuildNumber(string buildNumber) => UserProperties["version_build"] = buildNumber;

        public void SetKarma(int karma) => UserProperties["karma"] = karma;

        public void SetEloRating(int rating) => UserProperties["elo_rating"] = rating;

        public void SetUserProperties(Dictionary<string, object> properties)
        {
            foreach (var property in properties)
            {
                UserProperties[property.Key] = property.Value;
            }
        }

        public void LogEvent(string eventName, Dictionary<string, object> properties)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, properties ?? new Dictionary<string, object>()));
            Console.WriteLine("[Analytics] " + eventName + " " + string.Join(", ", (properties ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
        }
    }

    public class ApplicationAnalyticsContext
    {
    }

    public static class AnalyticsEvents
    {
        public static void LogAppBootEvent(string step, Dictionary<string, object> extra)
        {
            var properties = new Dictionary<string, object>(extra ?? new Dictionary<string, object>()) { { "boot_step", step } };
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("APP_BOOT", properties);
        }

        public static void LogAchievementUnlockEvent(string achievementId, Dictionary<string, object> extra)
        {
            var properties = new Dictionary<string, object>(extra ?? new Dictionary<string, object>()) { { "achievement_id", achievementId } };
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("ACHIEVEMENT_UNLOCKED", properties);
        }
    }
}
