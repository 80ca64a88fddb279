/*
 * Eases from toward to by the cube of t. EaseInOut applies a half-size cube to each half of t, and
 * the halves meet at the midpoint.
 */
namespace CalterelEasing
{
	public static class Cubic
	{
		public static float EaseIn(float from, float to, float t)
		{
			return from + (to - from) * t * t * t;
		}

		public static float EaseInOut(float from, float to, float t)
		{
			t *= 2f;
			if (t < 1f)
				return from + (to - from) * 0.5f * t * t * t;
			t -= 2f;
			// The second half shifts t to -1..0. At t = 0.5 this gives 0.5 * (-1 + 2) = 0.5, which
			// matches the first half's end.
			return from + (to - from) * 0.5f * (t * t * t + 2f);
		}
	}
}
