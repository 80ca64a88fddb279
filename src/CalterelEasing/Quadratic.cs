/*
 * Each public method scales the change (to - from) by a quadratic curve value, the same for float
 * and Vector3. t is not clamped.
 */
using UnityEngine;

namespace CalterelEasing
{
	public static class Quadratic
	{
		#region Curves

		private static float In(float t)
		{
			return t * t;
		}

		private static float Out(float t)
		{
			// Equal to 1 - (1 - t)^2, which mirrors In, so the curve starts at full speed and
			// stops flat at 1.
			return t * (2f - t);
		}

		private static float InOut(float t)
		{
			t *= 2f;
			if (t < 1f)
				return 0.5f * t * t;
			// The second half runs Out on t - 1 and lifts it by a half. For example, t = 0.75
			// gives t = 0.5, and 0.5 * (1 + 0.75) = 0.875.
			t -= 1f;
			return 0.5f * (1f + t * (2f - t));
		}

		#endregion


		#region Float

		public static float EaseIn(float from, float to, float t)
		{
			return from + (to - from) * In(t);
		}

		public static float EaseOut(float from, float to, float t)
		{
			return from + (to - from) * Out(t);
		}

		public static float EaseInOut(float from, float to, float t)
		{
			return from + (to - from) * InOut(t);
		}

		#endregion


		#region Vector3

		public static Vector3 EaseIn(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * In(t);
		}

		public static Vector3 EaseOut(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * Out(t);
		}

		public static Vector3 EaseInOut(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * InOut(t);
		}

		#endregion
	}
}
