// Stand-in for Unity's Mathf (the engine is not rebuilt).
namespace UnityEngine
{
    public static class Mathf
    {
        public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
    }
}
