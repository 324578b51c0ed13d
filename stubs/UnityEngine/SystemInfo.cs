// Stand-in for the Unity engine (UnityEngine): SystemInfo, what is known of this device.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Stable for this machine.
        public static string deviceUniqueIdentifier => Environment.MachineName;

        // The game runs here on a desktop computer.
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }
}
