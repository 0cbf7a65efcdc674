// Stand-in for Unity's UnityEngine.Mathf (plain float math; PerlinNoise is a real 2D gradient noise).
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) { return System.Math.Abs(f); }
        public static int Abs(int value) { return System.Math.Abs(value); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        public static float Cos(float f) { return (float)System.Math.Cos(f); }
        public static float Tan(float f) { return (float)System.Math.Tan(f); }
        public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
        public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)System.Math.Round(f, System.MidpointRounding.ToEven); }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Repeat(float t, float length) { return Clamp(t - (float)System.Math.Floor(t / length) * length, 0f, length); }

        // Lerps by the shortest way round, in degrees.
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360f);
            if (delta > 180f) delta -= 360f;
            return a + delta * Clamp01(t);
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        // Critically damped spring towards target.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            // A zero or negative deltaTime returns current with currentVelocity untouched; Unity's
            // version has no such guard and runs the spring step anyway.
            if (deltaTime <= 0f) return current;
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * deltaTime;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float maxChange = maxSpeed * smoothTime;
            float change = Clamp(current - target, -maxChange, maxChange);
            float goal = target;
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (goal - current > 0f == output > goal)
            {
                output = goal;
                currentVelocity = 0f;
            }
            return output;
        }

        // 2D gradient noise on an integer lattice: 0.5 on lattice points, smooth between, within 0..1.
        public static float PerlinNoise(float x, float y)
        {
            double fx = System.Math.Floor(x), fy = System.Math.Floor(y);
            int ix = (int)((long)fx & 255), iy = (int)((long)fy & 255);
            float dx = (float)(x - fx), dy = (float)(y - fy);
            float u = Fade(dx), v = Fade(dy);
            float n00 = Corner(ix, iy, dx, dy);
            float n10 = Corner(ix + 1, iy, dx - 1f, dy);
            float n01 = Corner(ix, iy + 1, dx, dy - 1f);
            float n11 = Corner(ix + 1, iy + 1, dx - 1f, dy - 1f);
            float n0 = n00 + (n10 - n00) * u;
            float n1 = n01 + (n11 - n01) * u;
            float n = n0 + (n1 - n0) * v;
            // The result is clamped into 0..1 here; Unity's noise can come out slightly below 0 or
            // above 1.
            return Clamp01(0.5f + n * 0.70710678f);
        }

        private static readonly int[] s_perm = BuildPermutation();
        // Eight unit gradients at 22.5 + 45k degrees: none lies on an axis, so rows and columns vary too.
        private static readonly float[] s_gradX = { 0.9238795f, 0.3826834f, -0.3826834f, -0.9238795f, -0.9238795f, -0.3826834f, 0.3826834f, 0.9238795f };
        private static readonly float[] s_gradY = { 0.3826834f, 0.9238795f, 0.9238795f, 0.3826834f, -0.3826834f, -0.9238795f, -0.9238795f, -0.3826834f };

        private static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

        private static float Corner(int ix, int iy, float dx, float dy)
        {
            int g = s_perm[(s_perm[ix & 255] + iy) & 255] & 7;
            return s_gradX[g] * dx + s_gradY[g] * dy;
        }

        // A fixed shuffle of 0..255 (own linear congruential generator, so the noise is the same every run).
        private static int[] BuildPermutation()
        {
            int[] p = new int[256];
            for (int i = 0; i < 256; i++) p[i] = i;
            uint state = 0x2545F491u;
            for (int i = 255; i > 0; i--)
            {
                state = state * 1664525u + 1013904223u;
                int j = (int)((state >> 8) % (uint)(i + 1));
                int t = p[i]; p[i] = p[j]; p[j] = t;
            }
            return p;
        }
    }
}
