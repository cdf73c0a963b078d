// Stand-in for Unity's UnityEngine: Mathf, Random and Color, with the members the scripts call.
// Mathf.PerlinNoise is real gradient noise; Random is seedable through InitState.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        /// <summary>t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>Where value lies between a and b, clamped to 0..1; 0 when a equals b.</summary>
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

        static readonly int[] permutation = BuildPermutation();

        static int[] BuildPermutation()
        {
            int[] p = new int[512];
            int[] shuffled = new int[256];
            for (int i = 0; i < 256; i++)
            {
                shuffled[i] = i;
            }
            new System.Random(1).Shuffle(shuffled);
            for (int i = 0; i < 512; i++)
            {
                p[i] = shuffled[i & 255];
            }
            return p;
        }

        /// <summary>
        /// Gradient noise on the plane, in 0..1: the lattice corners around the point each carry a
        /// pseudo-random gradient, and their dot products with the offsets are blended by a quintic fade.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor((double)x), fy = Math.Floor((double)y);
            int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
            double dx = x - fx, dy = y - fy;
            double u = Fade(dx), v = Fade(dy);
            int a = permutation[xi] + yi, b = permutation[xi + 1] + yi;
            double n00 = Gradient(permutation[a], dx, dy);
            double n10 = Gradient(permutation[b], dx - 1, dy);
            double n01 = Gradient(permutation[a + 1], dx, dy - 1);
            double n11 = Gradient(permutation[b + 1], dx - 1, dy - 1);
            double n = Blend(Blend(n00, n10, u), Blend(n01, n11, u), v);
            return Clamp01((float)(n + 1.0) * 0.5f);
        }

        static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);

        static double Blend(double a, double b, double t) => a + (b - a) * t;

        static double Gradient(int hash, double x, double y)
        {
            switch (hash & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));

        /// <summary>An int from min up to max, max excluded; min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
    }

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

        public static Color cyan => new Color(0f, 1f, 1f, 1f);

        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;

        internal static Color Lerp(Color a, Color b, float t) => new Color(
            a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}
