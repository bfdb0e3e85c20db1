// Stand-in for Unity (UnityEngine): Random, over System.Random, seeded from GAME_SEED when it is set (repeatable runs).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = NewGenerator();

        internal static void Reseed()
        {
            s_Random = NewGenerator();
        }

        private static System.Random NewGenerator()
        {
            int seed;
            string text = Environment.GetEnvironmentVariable("GAME_SEED");
            if (!string.IsNullOrEmpty(text) && int.TryParse(text.Trim(), out seed))
            {
                return new System.Random(seed);
            }
            return new System.Random();
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); }
        }

        // minInclusive..maxExclusive; when max is below min the range is (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return s_Random.Next(minInclusive, maxExclusive);
            }
            if (maxExclusive == minInclusive)
            {
                return minInclusive;
            }
            return s_Random.Next(maxExclusive + 1, minInclusive + 1);
        }

        // minInclusive..maxInclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
