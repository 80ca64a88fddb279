// Stand-in for the Unity engine (UnityEngine): the Bounds and Rect value types. Not the engine; just enough for the game's scripts to run.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        /// <summary>
        /// Read-only in this stub. Unity's size can also be set, which keeps the center and halves
        /// the value into extents.
        /// </summary>
        public Vector3 size
        {
            get { return m_Extents * 2f; }
        }

        /// <summary>
        /// Unity's extents is settable too. Here only the constructor and SetMinMax change it.
        /// </summary>
        public Vector3 extents
        {
            get { return m_Extents; }
        }

        /// <summary>
        /// Unity's min and max can each be set. This stub gives them no setter, so callers go
        /// through SetMinMax.
        /// </summary>
        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.center - bounds.extents);
            Encapsulate(bounds.center + bounds.extents);
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        public override bool Equals(object other)
        {
            if (!(other is Bounds)) return false;
            return Equals((Bounds)other);
        }

        public bool Equals(Bounds other) { return center.Equals(other.center) && extents.Equals(other.extents); }

        public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

        public override string ToString()
        {
            return "Center: " + m_Center + ", Extents: " + m_Extents;
        }
    }

    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// x, y, width and height are read-only in this stub, while Unity lets each be set. Here a
        /// Rect changes after construction only through xMin, yMin, xMax, yMax, min and max.
        /// </summary>
        public float x
        {
            get { return m_XMin; }
        }

        public float y
        {
            get { return m_YMin; }
        }

        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
            set { xMin = value.x; yMin = value.y; }
        }

        public Vector2 max
        {
            get { return new Vector2(xMax, yMax); }
            set { xMax = value.x; yMax = value.y; }
        }

        public float width
        {
            get { return m_Width; }
        }

        public float height
        {
            get { return m_Height; }
        }

        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
        }

        public float xMin
        {
            get { return m_XMin; }
            set { float oldXMax = xMax; m_XMin = value; m_Width = oldXMax - m_XMin; }
        }

        public float yMin
        {
            get { return m_YMin; }
            set { float oldYMax = yMax; m_YMin = value; m_Height = oldYMax - m_YMin; }
        }

        public float xMax
        {
            get { return m_Width + m_XMin; }
            set { m_Width = value - m_XMin; }
        }

        public float yMax
        {
            get { return m_Height + m_YMin; }
            set { m_Height = value - m_YMin; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override bool Equals(object other)
        {
            if (!(other is Rect)) return false;
            return Equals((Rect)other);
        }

        public bool Equals(Rect other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            IFormatProvider p = CultureInfo.InvariantCulture.NumberFormat;
            return "(x:" + x.ToString("F2", p) + ", y:" + y.ToString("F2", p) + ", width:" + width.ToString("F2", p) + ", height:" + height.ToString("F2", p) + ")";
        }
    }
}
