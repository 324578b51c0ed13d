// Stand-in for the Unity engine (UnityEngine): small enums, constants and the attributes scripts carry.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert, after Error, so Warning, Log and Exception have lower
    /// numeric values here than in Unity.
    /// </summary>
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum StackTraceLogType
    {
        None,
        ScriptOnly
    }

    /// <summary>
    /// Unity lists many more languages before English, so these numeric values differ from Unity's.
    /// </summary>
    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Spanish
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    // AddComponent adds the required component types first when the GameObject lacks them.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
            Types = new[] { type };
        }

        internal Type[] Types { get; }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class ExecuteAlways : Attribute
    {
    }
}
