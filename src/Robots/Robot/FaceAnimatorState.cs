/*
 * Face animator phases: Unknown as zero, then In, Loop and Out.
 */
namespace Robots.Robot 
{
	public enum FaceAnimatorState
	{
		Unknown 			= 0,
		In					= 1,
		Loop				= 2,
		Out					= 3
	}
}
