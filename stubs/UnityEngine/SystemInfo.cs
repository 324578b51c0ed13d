// Stand-in for the Unity engine (UnityEngine): SystemInfo, what is known of this device.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Stable for this machine.
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }
}
