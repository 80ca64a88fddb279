using UnityEngine;

namespace CalterelEasing
{
	/// <summary>
	/// Springs around the end (Out), the start (In) or both (InOut) in decaying waves. The
	/// amplitude is the height of the first wave as a fraction of the change (below 1 it is 1); the
	/// period is the length of one wave in units of t. An amplitude and period of 0 give the
	/// defaults: 1, and 0.3 (0.45 for InOut).
	/// </summary>
	public static class Elastic
	{
		#region Curves

		/// <summary>
		/// The shift that makes the wave start at 0 (In) or end at 1 (Out).
		/// </summary>
		private static float Phase(ref float amplitude, float period)
		{
			if (amplitude < 1f)
			{
				amplitude = 1f;
				return period / 4f;
			}
			return period / (2f * Mathf.PI) * Mathf.Asin(1f / amplitude);
		}

		private static float In(float t, float amplitude, float period)
		{
			if (t == 0f)
				return 0f;
			if (t == 1f)
				return 1f;
			if (period == 0f)
				period = 0.3f;
			float phase = Phase(ref amplitude, period);
			t -= 1f;
			return -(amplitude * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - phase) * 2f * Mathf.PI / period));
		}

		private static float Out(float t, float amplitude, float period)
		{
			if (t == 0f)
				return 0f;
			if (t == 1f)
				return 1f;
			if (period == 0f)
				period = 0.3f;
			float phase = Phase(ref amplitude, period);
			return amplitude * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - phase) * 2f * Mathf.PI / period) + 1f;
		}

		private static float InOut(float t, float amplitude, float period)
		{
			if (t == 0f)
				return 0f;
			if (t == 1f)
				return 1f;
			if (period == 0f)
				period = 0.3f * 1.5f;
			float phase = Phase(ref amplitude, period);
			t = t * 2f - 1f;
			if (t < 0f)
				return -0.5f * amplitude * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - phase) * 2f * Mathf.PI / period);
			return 0.5f * amplitude * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - phase) * 2f * Mathf.PI / period) + 1f;
		}

		#endregion


		#region Float

		public static float EaseIn(float from, float to, float t)
		{
			return from + (to - from) * In(t, 0f, 0f);
		}

		public static float EaseOut(float from, float to, float t)
		{
			return from + (to - from) * Out(t, 0f, 0f);
		}

		public static float EaseOut(float from, float to, float t, float amplitude, float period)
		{
			return from + (to - from) * Out(t, amplitude, period);
		}

		public static float EaseInOut(float from, float to, float t)
		{
			return from + (to - from) * InOut(t, 0f, 0f);
		}

		#endregion


		#region Vector3

		public static Vector3 EaseIn(Vector3 from, Vector3 to, float t, float amplitude, float period)
		{
			return from + (to - from) * In(t, amplitude, period);
		}

		public static Vector3 EaseOut(Vector3 from, Vector3 to, float t, float amplitude, float period)
		{
			return from + (to - from) * Out(t, amplitude, period);
		}

		public static Vector3 EaseInOut(Vector3 from, Vector3 to, float t, float amplitude, float period)
		{
			return from + (to - from) * InOut(t, amplitude, period);
		}

		#endregion
	}
}
