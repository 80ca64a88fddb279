/*
 * Cupcake axis selector: X is zero and Y is one.
 */
namespace Robots.Cupcake
{
	public enum Axis
	{
		X = 0,
		Y = 1
	}
}
