// Stand-in for Unity's Color (the engine is not rebuilt), with the named colours the scripts use.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static Color red { get { return new Color(1, 0, 0, 1); } }

        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }

        public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
    }
}
