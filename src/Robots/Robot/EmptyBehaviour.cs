/*
 * Robot behaviour that adds nothing to the RobotBehaviour base class.
 */
namespace Robots.Robot
{
	public class EmptyBehaviour : RobotBehaviour
	{
		public EmptyBehaviour() : base() { }
	}
}
