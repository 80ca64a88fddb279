// Stand-in for the Unity engine (UnityEngine): the Quaternion rotation type. Not the engine; just enough for the game's scripts to run.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2f;
            float y = rotation.y * 2f;
            float z = rotation.z * 2f;
            float xx = rotation.x * x;
            float yy = rotation.y * y;
            float zz = rotation.z * z;
            float xy = rotation.x * y;
            float xz = rotation.x * z;
            float yz = rotation.y * z;
            float wx = rotation.w * x;
            float wy = rotation.w * y;
            float wz = rotation.w * z;

            Vector3 res;
            res.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
            res.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
            res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
            return res;
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public Quaternion normalized { get { return Normalize(this); } }

        // Unity applies Euler angles in Z, X, Y order (rotate around z first, then x, then y).
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Mathf.Deg2Rad * 0.5;
            double hy = y * Mathf.Deg2Rad * 0.5;
            double hz = z * Mathf.Deg2Rad * 0.5;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // q = qy * qx * qz
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public Vector3 eulerAngles
        {
            get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
            set { this = Euler(value.x, value.y, value.z); }
        }

        private static Vector3 ToEulerRad(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double n = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (n < 1e-20) return Vector3.zero;
            x /= n; y /= n; z /= n; w /= n;

            // Rotation matrix entries of R = Ry * Rx * Rz.
            double m00 = 1 - 2 * (y * y + z * z);
            double m01 = 2 * (x * y - w * z);
            double m02 = 2 * (x * z + w * y);
            double m10 = 2 * (x * y + w * z);
            double m11 = 1 - 2 * (x * x + z * z);
            double m12 = 2 * (y * z - w * x);
            double m22 = 1 - 2 * (x * x + y * y);

            double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
            double ex = Math.Atan2(-m12, cosX);
            double ey, ez;
            if (cosX > 1e-6)
            {
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else
            {
                // Gimbal lock: x is +-90 degrees; put the whole remaining rotation into y.
                ez = 0;
                ey = m12 < 0 ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
            }
            return new Vector3((float)ex, (float)ey, (float)ez);
        }

        private static Vector3 MakePositive(Vector3 euler)
        {
            float negativeFlip = -0.0001f * Mathf.Rad2Deg;
            float positiveFlip = 360f + negativeFlip;
            for (int i = 0; i < 3; i++)
            {
                if (euler[i] < negativeFlip) euler[i] += 360f;
                else if (euler[i] > positiveFlip) euler[i] -= 360f;
            }
            return euler;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag < 0.000001f) return identity;
            double half = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// This stub has only the two-argument overload and `upwards` must always be passed,
        /// whereas Unity also accepts LookRotation(forward) with `upwards` defaulting to
        /// Vector3.up.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float fMag = forward.magnitude;
            // A zero forward vector gives identity here without any message, whereas Unity also
            // logs that the look rotation viewing vector is zero.
            if (fMag < Vector3.kEpsilon) return identity;
            Vector3 z = forward / fMag;
            Vector3 xAxis = Vector3.Cross(upwards, z);
            float xMag = xAxis.magnitude;
            if (xMag < Vector3.kEpsilon)
            {
                // forward parallel to up: Unity falls back to the rotation from +z to forward.
                return FromToRotation(Vector3.forward, z);
            }
            xAxis /= xMag;
            Vector3 yAxis = Vector3.Cross(z, xAxis);
            return FromBasis(xAxis, yAxis, z);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 from = fromDirection.normalized;
            Vector3 to = toDirection.normalized;
            if (from.sqrMagnitude == 0f || to.sqrMagnitude == 0f) return identity;
            float d = Vector3.Dot(from, to);
            if (d >= 1f - kEpsilon) return identity;
            if (d <= -1f + kEpsilon)
            {
                // Opposite directions: half turn around an axis perpendicular to 'from'.
                Vector3 leastAlignedAxis;
                float absX = Math.Abs(from.x), absY = Math.Abs(from.y), absZ = Math.Abs(from.z);
                if (absX < absY) leastAlignedAxis = absX < absZ ? Vector3.right : Vector3.forward;
                else leastAlignedAxis = absY < absZ ? Vector3.up : Vector3.forward;
                Vector3 axis = Vector3.Cross(leastAlignedAxis, from).normalized;
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        // Quaternion from an orthonormal basis (the columns of a rotation matrix).
        private static Quaternion FromBasis(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
        {
            float m00 = xAxis.x, m10 = xAxis.y, m20 = xAxis.z;
            float m01 = yAxis.x, m11 = yAxis.y, m21 = yAxis.z;
            float m02 = zAxis.x, m12 = zAxis.y, m22 = zAxis.z;
            return FromMatrix(m00, m01, m02, m10, m11, m12, m20, m21, m22);
        }

        internal static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float root = (float)Math.Sqrt(trace + 1f);
                q.w = 0.5f * root;
                root = 0.5f / root;
                q.x = (m21 - m12) * root;
                q.y = (m02 - m20) * root;
                q.z = (m10 - m01) * root;
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                float root = (float)Math.Sqrt(m00 - m11 - m22 + 1f);
                q.x = 0.5f * root;
                root = 0.5f / root;
                q.w = (m21 - m12) * root;
                q.y = (m10 + m01) * root;
                q.z = (m20 + m02) * root;
            }
            else if (m11 >= m22)
            {
                float root = (float)Math.Sqrt(m11 - m22 - m00 + 1f);
                q.y = 0.5f * root;
                root = 0.5f / root;
                q.w = (m02 - m20) * root;
                q.z = (m21 + m12) * root;
                q.x = (m01 + m10) * root;
            }
            else
            {
                float root = (float)Math.Sqrt(m22 - m00 - m11 + 1f);
                q.z = 0.5f * root;
                root = 0.5f / root;
                q.w = (m10 - m01) * root;
                q.x = (m02 + m20) * root;
                q.y = (m12 + m21) * root;
            }
            return Normalize(q);
        }

        public override bool Equals(object other)
        {
            if (!(other is Quaternion)) return false;
            return Equals((Quaternion)other);
        }

        /// <summary>
        /// Equals compares the four components exactly, as Unity's does, but this stub defines no
        /// == or != operator, whereas Unity's == counts two quaternions as equal when their dot
        /// product is close to 1.
        /// </summary>
        public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString() { return ToString("F1"); }

        public string ToString(string format)
        {
            IFormatProvider p = CultureInfo.InvariantCulture.NumberFormat;
            return "(" + x.ToString(format, p) + ", " + y.ToString(format, p) + ", " + z.ToString(format, p) + ", " + w.ToString(format, p) + ")";
        }
    }
}
