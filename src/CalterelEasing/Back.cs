/*
 * Each public method maps t through one of the private curve functions and scales the change (to -
 * from) by the result, so t = 0 gives from and t = 1 gives to. Between those ends the curves leave
 * the 0..1 range on purpose. t itself is not clamped. The float and Vector3 overloads share the
 * same curves, but not every curve has an overshoot overload for both types.
 */
using UnityEngine;

namespace CalterelEasing
{
	/// <summary>
	/// Pulls back before leaving and/or overshoots before settling. The overshoot sets how far
	/// (1.70158 by default, about 10%).
	/// </summary>
	public static class Back
	{
		private const float DefaultOvershoot = 1.70158f;

		#region Curves

		private static float In(float t, float overshoot)
		{
			// At t = 0.5 with the default overshoot this gives 0.25 * (2.70158 * 0.5 - 1.70158) ≈
			// -0.088, so halfway through the value still sits behind from.
			return t * t * ((overshoot + 1f) * t - overshoot);
		}

		private static float Out(float t, float overshoot)
		{
			// Shifting t to the range -1..0 and adding 1 mirrors In, so the curve ends at 1. For
			// example, t = 0 becomes -1, and -(o + 1) + o + 1 = 0.
			t -= 1f;
			return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
		}

		private static float InOut(float t, float overshoot)
		{
			overshoot *= 1.525f;
			// The doubled t runs In over the first half, scaled by 0.5. The second half shifts t
			// to -1..0 and adds 2, so it ends at 1. For example, t = 0.75 gives t = -0.5 with
			// overshoot 2.5949, and 0.5 * (0.25 * 0.7975 + 2) ≈ 1.0997, about 10% past to.
			t *= 2f;
			if (t < 1f)
				return 0.5f * (t * t * ((overshoot + 1f) * t - overshoot));
			t -= 2f;
			return 0.5f * (t * t * ((overshoot + 1f) * t + overshoot) + 2f);
		}

		#endregion


		#region Float

		public static float EaseIn(float from, float to, float t)
		{
			return from + (to - from) * In(t, DefaultOvershoot);
		}

		public static float EaseOut(float from, float to, float t)
		{
			return from + (to - from) * Out(t, DefaultOvershoot);
		}

		public static float EaseInOut(float from, float to, float t)
		{
			return from + (to - from) * InOut(t, DefaultOvershoot);
		}

		public static float EaseInOut(float from, float to, float t, float overshoot)
		{
			return from + (to - from) * InOut(t, overshoot);
		}

		#endregion


		#region Vector3

		public static Vector3 EaseIn(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * In(t, DefaultOvershoot);
		}

		public static Vector3 EaseIn(Vector3 from, Vector3 to, float t, float overshoot)
		{
			return from + (to - from) * In(t, overshoot);
		}

		public static Vector3 EaseOut(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * Out(t, DefaultOvershoot);
		}

		public static Vector3 EaseInOut(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * InOut(t, DefaultOvershoot);
		}

		public static Vector3 EaseInOut(Vector3 from, Vector3 to, float t, float overshoot)
		{
			return from + (to - from) * InOut(t, overshoot);
		}

		#endregion
	}
}
