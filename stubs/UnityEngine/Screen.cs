// Stand-in for Unity's Screen (the engine is not rebuilt): the host sets the size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; }

        public static int height { get; set; }

        public static int sleepTimeout { get; set; }
    }
}
