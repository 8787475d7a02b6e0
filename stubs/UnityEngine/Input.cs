// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Input set by the host or a test (Input.SetKey and the like); read by the scripts as the engine's.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0f; }

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in held) if (!last.Contains(k)) down.Add(k);
            foreach (var k in last) if (!held.Contains(k)) up.Add(k);
            last.Clear(); last.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear(); last.Clear(); down.Clear(); up.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
