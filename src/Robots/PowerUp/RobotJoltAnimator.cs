/*
 * Periodically jolts the robot while the generator's crank moves and its arc power reaches
 * JoltThreshold. Each jolt hits a random point near the torso centre, emits bolt bursts at the
 * generator's arc points and taps every motorized part attached to a limb prong.
 */
using UnityEngine;
using Robots.Robot;
using CalterelEasing;

namespace Robots.PowerUp
{
	public class RobotJoltAnimator : RobotAnimator
	{
		#region Properties (2) 

		int FramesSinceJolt { get; set; }

		#endregion Properties 


		#region Fields (3) 

		[SerializeField, Range(0, 1), Header("Jolts")]
		public float JoltThreshold;
		[SerializeField, Range(1, 120)]
		public int JoltInterval;

		[SerializeField, Range(0, 1)]
		public float JoltRadiusRange;

		#endregion Fields 

		public RobotJoltAnimator() : base() { }

		#region Methods (3) 

		float CalculateJoltInterval(Generator generator)
		{
			bool isMoving = generator.IsCrankMoving;
			bool isAtJoltThreshold = generator.ArcPowerLevel >= JoltThreshold;
			
			// Infinity makes the frame check fail, so no jolt happens. The counter keeps rising
			// meanwhile, so the first qualifying frame jolts at once, and jolts then repeat every
			// JoltInterval frames.
			return isMoving && isAtJoltThreshold ? JoltInterval : Mathf.Infinity; 
		}

		void JoltRobot(RoboPuppet robot, Generator generator)
		{
			FramesSinceJolt = 0;
			
			robot.Jolter.ApplyJoltAt(RandomJoltPosition(robot), true);

			foreach (var arcPoint in generator.ArcPoints){
				robot.BoltEmitter.CreateBurstAt(arcPoint);
			}

			foreach (var limb in robot.Limbs) {
				var part = limb.Prong.AttachedPart;
				
				if (part is MotorizedPart) {
					limb.Prong.AttachedPart.OnTapTorso();
				}
			}
		}

		Vector2 RandomJoltPosition(RoboPuppet robot)
		{
			Vector2 center = robot.Torso.Shape.Bounds.center;
			Vector2 direction = Quaternion.AngleAxis(360f * Random.value, Vector3.forward) * Vector2.right;
			// The radius is uniform, so jolt points cluster toward the centre.
			float radius = Random.Range(0, JoltRadiusRange);
			return center + radius * direction;
		}

		public override void ApplyUpdate(RoboPuppet robot, Generator generator)
		{
			FramesSinceJolt++;
			
			if (FramesSinceJolt >= CalculateJoltInterval(generator)) {
				JoltRobot(robot, generator);
			}
		}

		#endregion Methods 
	}
}
