using UnityEngine;

namespace TalveLio
{
    public static class MathUtil
    {
        /// <summary>
        /// The cubic Bezier curve through p0 and p3, pulled by p1 and p2: p0 at t = 0, p3 at t = 1.
        /// </summary>
        public static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float u = 1f - t;
            return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
        }

        /// <summary>
        /// The same angle in (-180, 180] degrees: 270 gives -90.
        /// </summary>
        public static float WrappedAngle(float degrees)
        {
            float angle = degrees % 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle <= -180f)
                angle += 360f;
            return angle;
        }

        /// <summary>
        /// The value moved by whole periods into [-period / 2, period / 2): 700 in a period of 1080
        /// gives -380.
        /// </summary>
        public static float WrappedPeriodic(float value, float period)
        {
            float half = period * 0.5f;
            float wrapped = value % period;
            if (wrapped >= half)
                wrapped -= period;
            else if (wrapped < -half)
                wrapped += period;
            return wrapped;
        }

        /// <summary>
        /// Degrees from one direction to the other, counter-clockwise positive, in [-180, 180].
        /// </summary>
        public static float SignedAngle(Vector2 from, Vector2 to)
        {
            float cross = from.x * to.y - from.y * to.x;
            float dot = from.x * to.x + from.y * to.y;
            return Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
        }
    }
}
