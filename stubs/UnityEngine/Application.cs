// Stand-in for the Unity engine (UnityEngine): Application (paths, platform flags, language, quit, log events).
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Quit and OpenURL only record their arguments, and isPlaying turns false after Quit, whereas
    /// Unity exits the player or opens the address; the paths point into the temp folder and the
    /// app's base directory.
    /// </summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static readonly Dictionary<LogType, StackTraceLogType> stackTraceLogTypes = new Dictionary<LogType, StackTraceLogType>();
        private static SystemLanguage? language;

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "iron", "persistent");

        public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "iron", "cache");

        public static string dataPath { get; } = System.AppContext.BaseDirectory;

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static bool isEditor => false;

        public static bool isMobilePlatform => false;

        /// <summary>
        /// The player runs until it quits.
        /// </summary>
        public static bool isPlaying => !HasQuit;

        public static SystemLanguage systemLanguage
        {
            // This is settable here, unlike Unity's read-only property; from the UI culture only
            // French, German, Spanish and Italian are recognised, and any other language reads as
            // English.
            get => language ?? LanguageOf(CultureInfo.CurrentUICulture);
            set => language = value;
        }

        // Not in Unity: the addresses OpenURL was given, in order.
        public static List<string> OpenedURLs { get; } = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        // Not in Unity: what Quit recorded.
        public static bool HasQuit { get; private set; }

        public static int ExitCode { get; private set; }

        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            HasQuit = true;
            ExitCode = exitCode;
        }

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
        {
            stackTraceLogTypes[logType] = stackTraceType;
        }

        public static StackTraceLogType GetStackTraceLogType(LogType logType)
        {
            return stackTraceLogTypes.TryGetValue(logType, out var value) ? value : StackTraceLogType.ScriptOnly;
        }

        private static SystemLanguage LanguageOf(CultureInfo culture)
        {
            switch (culture.TwoLetterISOLanguageName)
            {
                case "fr":
                    return SystemLanguage.French;
                case "de":
                    return SystemLanguage.German;
                case "es":
                    return SystemLanguage.Spanish;
                case "it":
                    return SystemLanguage.Italian;
                default:
                    return SystemLanguage.English;
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (GetStackTraceLogType(type) == StackTraceLogType.None)
            {
                stackTrace = "";
            }
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void EngineReset()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            HasQuit = false;
            OpenedURLs.Clear();
            ExitCode = 0;
        }
    }
}
