/*
 * Each public method scales the change (to - from) by a curve value. Out is built from four
 * parabolas that share one curvature, In mirrors Out, and InOut joins a half-size In and a
 * half-size Out. t is not clamped.
 */
using UnityEngine;

namespace CalterelEasing
{
	/// <summary>
	/// Bounces like a dropped ball: Out lands at the end, In mirrors it at the start.
	/// </summary>
	public static class Bounce
	{
		#region Curves

		private static float Out(float t)
		{
			// 7.5625 is 2.75 squared. Each segment reaches exactly 1 at its edges, and the later
			// segments dip at their centres to 0.75, 0.9375 and 0.984375, giving bounce heights of
			// 1/4, 1/16 and 1/64. For example, t = 1/2.75 gives 7.5625 / 7.5625 = 1.
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		private static float In(float t)
		{
			// Flipping both t and the value keeps the ends fixed: In(0) = 1 - Out(1) = 0, and
			// In(1) = 1 - Out(0) = 1.
			return 1f - Out(1f - t);
		}

		private static float InOut(float t)
		{
			// Each half is squeezed into half the range. At t = 0.5, the Out branch gives 0.5 *
			// Out(0) + 0.5 = 0.5.
			if (t < 0.5f)
				return 0.5f * In(t * 2f);
			return 0.5f * Out(t * 2f - 1f) + 0.5f;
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
