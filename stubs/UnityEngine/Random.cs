// Stand-in for the Unity engine (UnityEngine): the Random number helpers. Not the engine; just enough for the game's scripts to run.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 12345;

        private static int s_Seed = DefaultSeed;
        private static System.Random s_Rng = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        // 23 random bits over 0x7FFFFF, so both 0 and 1 can come out, as in Unity.
        public static float value
        {
            get { return s_Rng.Next(0, 0x800000) / (float)0x7FFFFF; }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            float result = minInclusive + (maxInclusive - minInclusive) * t;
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

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float radius = (float)Math.Sqrt(value);
                return new Vector2((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius);
            }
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

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = value, u2 = value * Math.PI * 2.0, u3 = value * Math.PI * 2.0;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion(
                    (float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)),
                    (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }

        public static Color ColorHSV()
        {
            return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax)
        {
            return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color result = Color.HSVToRGB(h, s, v, true);
            result.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return result;
        }
    }
}
