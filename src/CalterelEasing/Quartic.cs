/*
 * Eases from toward to by the fourth power of t, unclamped.
 */
namespace CalterelEasing
{
	public static class Quartic
	{
		public static float EaseIn(float from, float to, float t)
		{
			return from + (to - from) * t * t * t * t;
		}
	}
}
