// Stand-in for Unity's GL (the engine is not rebuilt): nothing is rendered.
namespace UnityEngine
{
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public static void LoadProjectionMatrix(Matrix4x4 matrix)
        {
        }
    }
}
