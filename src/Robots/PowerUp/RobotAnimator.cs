/*
 * Base hooks for robot animation during power-up: setup, a per-frame update with the generator,
 * and shutdown, all empty here.
 */
using UnityEngine;
using Robots.Robot;

namespace Robots.PowerUp
{
	public class RobotAnimator : MonoBehaviour
	{
		public RobotAnimator() : base() { }

		public virtual void Setup(RoboPuppet robot)
		{
		}

		public virtual void ApplyUpdate(RoboPuppet robot, Generator generator)
		{
		}

		public virtual void Shutdown(RoboPuppet robot)
		{
		}

	}
}
