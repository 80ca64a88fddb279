/*
 * Gradient direction: Horizontal (the zero default) or Vertical.
 */
namespace TalsaVio 
{
	public enum GradientOrientation
	{
		Horizontal = 0,
		Vertical = 1
	}
}
