/*
 * Mesh animator framerate mode: Variable (the zero default) or Fixed.
 */
namespace MelvoRo
{
	public enum MeshAnimatorFramerate 
	{
		Variable = 0,
		Fixed = 1
	}
}
