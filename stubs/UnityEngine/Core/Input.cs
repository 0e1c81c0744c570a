// Stand-in for Unity's Input (UnityEngine): keys, mouse buttons, axes and pointer as the host sets them
// (Host.SetKey/SetMouseButton/SetAxis/SetMousePosition); "down"/"up" hold for the frame after the change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly object sync = new object();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedSinceFrame = new HashSet<KeyCode>();
        private static HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> frameDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> frameUp = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Vector3 pointer;

        public static Vector3 mousePosition
        {
            get { lock (sync) { return pointer; } }
        }

        public static bool GetKey(KeyCode key) { return frameHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return frameDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return frameUp.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ToKeyCode(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ToKeyCode(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            lock (sync)
            {
                float value;
                return axes.TryGetValue(axisName, out value) ? value : 0f;
            }
        }

        // Unity's key names: "a", "1", "space", "return", "left shift", "right ctrl", "up", "`", ...
        private static KeyCode ToKeyCode(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            switch (n)
            {
                case "`": return KeyCode.BackQuote;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "enter": return KeyCode.Return;
            }
            KeyCode key;
            if (Enum.TryParse(n.Replace(" ", ""), true, out key))
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            lock (sync)
            {
                if (down && held.Add(key))
                {
                    pressedSinceFrame.Add(key);
                }
                else if (!down)
                {
                    held.Remove(key);
                }
            }
        }

        internal static void SetAxis(string axis, float value)
        {
            lock (sync)
            {
                axes[axis] = value;
            }
        }

        internal static void SetMousePosition(Vector3 position)
        {
            lock (sync)
            {
                pointer = position;
            }
        }

        // A key pressed and released between two frames is down (and held) for one frame, then up the next.
        internal static void BeginFrame()
        {
            lock (sync)
            {
                HashSet<KeyCode> nowHeld = new HashSet<KeyCode>(held);
                nowHeld.UnionWith(pressedSinceFrame);
                HashSet<KeyCode> up = new HashSet<KeyCode>(frameHeld);
                up.ExceptWith(nowHeld);
                frameDown = new HashSet<KeyCode>(pressedSinceFrame);
                frameUp = up;
                frameHeld = nowHeld;
                pressedSinceFrame.Clear();
            }
        }

        internal static void Reset()
        {
            lock (sync)
            {
                held.Clear();
                pressedSinceFrame.Clear();
                frameHeld = new HashSet<KeyCode>();
                frameDown = new HashSet<KeyCode>();
                frameUp = new HashSet<KeyCode>();
                axes.Clear();
                pointer = Vector3.zero;
            }
        }
    }
}
