/*
 * Playback direction for a mesh animator: Forward (zero) or Reverse.
 */
namespace MelvoRo
{
	public enum MeshAnimatorDirection 
	{
		Forward = 0,
		Reverse = 1
	}
}
