// Stand-in for Unity's on-screen keyboard (the engine is not rebuilt): Open shows it; the host
// types into the open one and may hide it.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool visible { get; set; }

        /// <summary>
        /// The keyboard opened last, which the host types into.
        /// </summary>
        public static TouchScreenKeyboard current { get; private set; }

        public string text { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            current = new TouchScreenKeyboard { text = text };
            visible = true;
            return current;
        }
    }
}
