/*
 * Fans each hook out to the other RobotAnimator components below it, found once (inactive ones
 * included) and cached. Only active and enabled children receive a call, so a child reactivated
 * later is included without a new search. Shutdown then sets the robot's behaviour to
 * IdleBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using Robots.Robot;

namespace Robots.PowerUp
{
	public class RobotMasterAnimator : RobotAnimator
	{
		#region Properties (1) 

		List<RobotAnimator> Animators {
			get {
				m_Animators = m_Animators ?? FindAnimators();
				return m_Animators;
			}
		} 

		#endregion Properties 
		#region Fields (1) 

		List<RobotAnimator> m_Animators;

		#endregion Fields 
		#region Methods (4) 

		List<RobotAnimator> FindAnimators()
		{
			var animators = new List<RobotAnimator>(GetComponentsInChildren<RobotAnimator>(true));
			
			// Removes itself so forwarding never calls back into its own overrides.
			animators.Remove(this);
			
			return animators;
		}

		public override void Setup(RoboPuppet robot)
		{
			foreach (var animator in Animators) {
				if (animator.isActiveAndEnabled) {
					animator.Setup(robot);
				}
			}
		}

		public override void ApplyUpdate(RoboPuppet robot, Generator generator)
		{
			foreach (var animator in Animators) {
				if (animator.isActiveAndEnabled) {
					animator.ApplyUpdate(robot, generator);
				}
			}
		}

		public override void Shutdown(RoboPuppet robot)
		{
			foreach (var animator in Animators) {
				if (animator.isActiveAndEnabled) {
					animator.Shutdown(robot);
				}
			}
			
			robot.BehaviourController.SetBehaviour<IdleBehaviour>(); 
		}

		#endregion Methods 
	}
}
