/*
 * Face parts: pupil and eye pairs for left, center and right, then Mouth and Shape.
 */
namespace Robots.Robot 
{
	public enum FacePartType
	{
		LeftPupil		= 0,
		LeftEye			= 1,
		CenterPupil		= 2,
		CenterEye		= 3,
		RightPupil		= 4,
		RightEye		= 5,
		Mouth			= 6,
		Shape			= 7
	}
}
