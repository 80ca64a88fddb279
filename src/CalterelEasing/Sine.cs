/*
 * The easing uses trigonometric waves. EaseIn is a quarter cosine wave, EaseOut a quarter sine
 * wave, and InOut a half cosine wave shared by the float and Vector2 overloads. t is not clamped.
 */
using UnityEngine;

namespace CalterelEasing
{
	public static class Sine
	{
		#region Curves

		private static float InOut(float t)
		{
			// At t = 0.5 this gives 0.5 * (1 - cos(π/2)) = 0.5, the midpoint.
			return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
		}

		#endregion


		public static float EaseIn(float from, float to, float t)
		{
			return from + (to - from) * (1f - Mathf.Cos(t * Mathf.PI * 0.5f));
		}

		public static float EaseOut(float from, float to, float t)
		{
			return from + (to - from) * Mathf.Sin(t * Mathf.PI * 0.5f);
		}

		public static float EaseInOut(float from, float to, float t)
		{
			return from + (to - from) * InOut(t);
		}

		public static Vector2 EaseInOut(Vector2 from, Vector2 to, float t)
		{
			return from + (to - from) * InOut(t);
		}
	}
}
