// Stand-in for Unity's QualitySettings (the engine is not rebuilt): values kept, nothing rendered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }

        public static int shadowCascades { get; set; }

        public static float shadowDistance { get; set; }

        public static ShadowProjection shadowProjection { get; set; }

        public static int vSyncCount { get; set; }
    }
}
