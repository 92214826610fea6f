// Stand-in for the Unity engine: the input of one frame, which the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return, Escape, Space, E, Q, W,
        RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
        Mouse0, Mouse1
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        // Screen pixels, y counted from the bottom.
        public static Vector3 mousePosition { get; set; }

        // Stand-in: the host presses and releases keys and mouse buttons (KeyCode.Mouse0 + button).
        public static void Set(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key);
            else held.Remove(key);
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return held.Contains(KeyCode.Mouse0 + button) && !heldBefore.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName) { return axisName == "Fire1" && GetKey(KeyCode.Mouse0) ? 1 : 0; }
    }
}
