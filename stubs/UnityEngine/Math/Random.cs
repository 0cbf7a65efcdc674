// Stand-in for Unity's UnityEngine.Random (a process-wide pseudo-random generator, no engine).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_rng = new System.Random();

        public static void InitState(int seed) { s_rng = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { return s_rng.Next(0, 16777217) / 16777216f; } }

        // Float range: max included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // Int range: max excluded (when max <= min the range runs (max, min], as Unity's does).
        public static int Range(int min, int max)
        {
            if (max > min) return s_rng.Next(min, max);
            if (max == min) return min;
            return max + 1 + s_rng.Next(min - max);
        }
    }
}
