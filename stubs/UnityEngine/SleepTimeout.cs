// Stand-in for Unity's SleepTimeout (the engine is not rebuilt).
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
