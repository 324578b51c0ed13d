// Stand-in for the Unity engine (UnityEngine): Input, read from the state a test or host sets (no devices, no touch).
// The "Horizontal" and "Vertical" axes follow the engine's default keys (A/D and arrows, W/S and arrows) unless set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> keysDown = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> keysUp = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<int, int> mouseDown = new Dictionary<int, int>();

        public static Vector3 mousePosition { get; set; }

        public static bool touchSupported => false;

        public static int touchCount => 0;

        public static Touch[] touches => new Touch[0];

        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;

        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));

        public static bool GetKey(KeyCode key) => keysDown.ContainsKey(key);

        public static bool GetKeyDown(KeyCode key) => keysDown.TryGetValue(key, out int frame) && frame == Time.frameCount;

        public static bool GetKeyUp(KeyCode key) => keysUp.TryGetValue(key, out int frame) && frame == Time.frameCount;

        public static bool GetMouseButtonDown(int button) => mouseDown.TryGetValue(button, out int frame) && frame == Time.frameCount;

        public static float GetAxis(string axisName)
        {
            if (axes.TryGetValue(axisName, out float value))
            {
                return value;
            }
            switch (axisName)
            {
                case "Horizontal":
                    return KeyAxis(KeyCode.D, KeyCode.RightArrow) - KeyAxis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return KeyAxis(KeyCode.W, KeyCode.UpArrow) - KeyAxis(KeyCode.S, KeyCode.DownArrow);
                default:
                    return 0f;
            }
        }

        private static float KeyAxis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        // Not in Unity: a key pressed or released now counts as down/up during the coming frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keysDown[key] = Time.frameCount;
                keysUp.Remove(key);
            }
            else if (keysDown.Remove(key))
            {
                keysUp[key] = Time.frameCount;
            }
        }

        // Not in Unity: an axis value held until set again (null goes back to the default).
        public static void SetAxis(string axisName, float? value)
        {
            if (value.HasValue)
            {
                axes[axisName] = value.Value;
            }
            else
            {
                axes.Remove(axisName);
            }
        }

        // Not in Unity: a mouse button pressed during the coming frame.
        public static void PressMouseButton(int button)
        {
            mouseDown[button] = Time.frameCount;
        }

        internal static void EngineReset()
        {
            keysDown.Clear();
            keysUp.Clear();
            axes.Clear();
            mouseDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Space = 32,
        A = 97,
        D = 100,
        M = 109,
        Q = 113,
        S = 115,
        W = 119,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        KeypadEnter = 271
    }
}
