// Stand-in for the Unity engine (UnityEngine): the Random number helpers. Not the engine; just enough for the game's scripts to run.
using System;

namespace UnityEngine
{
    public static class Random
    {
        internal const int DefaultSeed = 12345;

        private static System.Random s_Rng = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // 23 random bits over 0x7FFFFF, so both 0 and 1 can come out, as in Unity.
        public static float value
        {
            get { return s_Rng.Next(0, 0x800000) / (float)0x7FFFFF; }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float result = minInclusive + (maxInclusive - minInclusive) * value;
            float lo = Math.Min(minInclusive, maxInclusive);
            float hi = Math.Max(minInclusive, maxInclusive);
            if (result < lo) result = lo;
            if (result > hi) result = hi;
            return result;
        }

        // [min, max) when min < max; min when equal; (max, min] when min > max (as Unity's RangedRandom).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                long dif = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + NextUInt() % dif);
            }
            if (minInclusive > maxExclusive)
            {
                long dif = (long)minInclusive - maxExclusive;
                return (int)(minInclusive - NextUInt() % dif);
            }
            return minInclusive;
        }

        private static long NextUInt()
        {
            byte[] b = new byte[4];
            s_Rng.NextBytes(b);
            return BitConverter.ToUInt32(b, 0);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * Mathf.PI * 2f;
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                float radius = (float)Math.Pow(value, 1.0 / 3.0);
                return onUnitSphere * radius;
            }
        }
    }
}
