/*
 * Holds one static, settable factor that TransitionInOut multiplies by Ease for its lerp step.
 */
namespace Robots.Cupcake {
	public class TimeStep {
		
		public static float Value = 0.016f;
	}
}
