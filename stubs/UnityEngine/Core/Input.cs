// Stand-in for the Unity engine (UnityEngine): input. No mouse buttons and no touches. A key is pressed only by
// PressKey (the start's and the tests' one addition): it is down for the next frame the frame driver runs, and up
// (GetKeyUp) in the frame after, as a key held for one frame would be.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return false; }

        /// <summary>Presses the key for one frame: GetKeyDown is true in the next frame, GetKeyUp in the one after.</summary>
        public static void PressKey(KeyCode key) { s_Down.Add(key); }

        /// <summary>The end of a frame (called by the frame driver): the keys pressed in it are released.</summary>
        internal static void EndFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Down.Clear();
        }

        internal static void Reset()
        {
            s_Down.Clear();
            s_Up.Clear();
        }
    }
}
