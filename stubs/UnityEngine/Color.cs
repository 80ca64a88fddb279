// Stand-in for the Unity engine (UnityEngine): the Color value type. Not the engine; just enough for the game's scripts to run.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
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

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

        public override bool Equals(object other)
        {
            if (!(other is Color)) return false;
            return Equals((Color)other);
        }

        /// <summary>
        /// Equality uses ==, so a colour with a NaN component is not equal to itself here. Unity's
        /// Equals compares each component with float.Equals, which treats NaN as equal.
        /// </summary>
        public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }

        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

        public override string ToString() { return ToString("F3"); }

        public string ToString(string format)
        {
            IFormatProvider p = CultureInfo.InvariantCulture.NumberFormat;
            return "RGBA(" + r.ToString(format, p) + ", " + g.ToString(format, p) + ", " + b.ToString(format, p) + ", " + a.ToString(format, p) + ")";
        }
    }
}
