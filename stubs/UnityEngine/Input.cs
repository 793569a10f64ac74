// Stand-in for Unity's Input (the engine is not rebuilt): state the host sets between frames;
// a key pressed by the host is down for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static bool simulateMouseWithTouches { get; set; }

        public static bool multiTouchEnabled { get; set; }

        /// <summary>
        /// In pixels from the bottom left of the screen.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Whether the host holds mouse button 0 down.
        /// </summary>
        public static bool mouseButton0 { get; set; }

        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseButton0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysDown.Contains(key);
        }

        public static void PressKey(KeyCode key)
        {
            s_keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            s_keysDown.Clear();
        }
    }
}
