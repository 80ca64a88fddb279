namespace Robots.Robot 
{
	/// <summary>
	/// The layout of a head's face, after the eyes it has (see FacePartType). Expression assets
	/// are drawn for one layout, so a FaceLoader loads those of its own face type.
	/// </summary>
	public enum FaceType
	{
		TwoEyed			= 0,
		OneEyed			= 1,
		ThreeEyed		= 2
	}
}
