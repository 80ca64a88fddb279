/*
 * Flip options for marker animation: None, Horizontal or Vertical.
 */
namespace MelvoRo
{
	public enum MarkerAnimationFlip
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2
	}
}
