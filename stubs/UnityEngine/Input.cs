// Stand-in for the Unity engine: UnityEngine.Input. There is no keyboard or mouse here: the player
// and the tests press keys (Press: down in the next frame, up in the frame after) and set the
// mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Not a Unity member: presses a key for the next frame.</summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Submit" && (GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.KeypadEnter));
        }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
