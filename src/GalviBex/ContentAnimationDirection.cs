/*
 * Five animation directions; None is zero, then Right, Down, Left and Up.
 */
namespace GalviBex 
{
	public enum ContentAnimationDirection
	{
		None = 0,
		Right = 1,
		Down = 2,
		Left = 3,
		Up = 4
	}
}
