// Stand-in for Unity's Random (the engine is not rebuilt): the integer form leaves max out, the
// float form takes it in.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_random = new System.Random();

        public static int RandomRange(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }

        public static float RandomRange(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }
    }
}
