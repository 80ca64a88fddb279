/*
 * Three face expression enums: the animation phase, the play mode, and twenty expression types
 * from Idle to Dizzy.
 */
namespace Robots.Robot {
	/// <summary>
	/// Same phase names as FaceAnimatorState, but with no Unknown and starting at zero.
	/// </summary>
	public enum FaceExpressionAnimationType {
		In		= 0,
		Loop 	= 1,
		Out 	= 2
	}

	/// <summary>
	/// Expression change mode: Normal is the zero default, Immediate the other.
	/// </summary>
	public enum FaceExpressionMode {
		Normal 		= 0,
		Immediate	= 1
	}

	/// <summary>
	/// Twenty expressions numbered 0 to 19, with Idle as the zero default.
	/// </summary>
	public enum FaceExpressionType {
        Idle        = 0,
        Blink       = 1,
        Happy       = 2,
        Giggle      = 3,
        Laugh       = 4,
        Whoa        = 5,
        Shocked     = 6,
        Worried     = 7,
        Upset       = 8,
        Sad         = 9,
        Silly       = 10,
        Derp        = 11,
        Wary        = 12,
        Angry       = 13,
        Kawaii      = 14,
        Innocent    = 15,
        Miffed      = 16,
        Wince       = 17,
        Sleep       = 18,
        Dizzy       = 19,
	}
}
