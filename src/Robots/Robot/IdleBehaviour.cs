/*
 * Bobs the robot's torso anchor up and down on a sine wave while this behaviour is active.
 */
using System;
using UnityEngine;

namespace Robots.Robot
{
	public class IdleBehaviour : RobotBehaviour
	{
		#region Properties
 		#endregion

		#region Fields
		[Range(0, 1)]
		public float BobAmp;
		[Range(0, 3)]
		public float BobFreq;
		#endregion

		#region RobotBehaviour Implementation
		public override void ApplyUpdate() {
			BobTorso();
		}
		#endregion

		#region Methods
 		private void BobTorso() {
			// With BobFreq 1 and BobAmp 0.5, the offset peaks at 0.5 after 0.25 seconds.
			Robot.Torso.Anchor.Offset = BobAmp * Mathf.Sin(BobFreq * TimeSinceActivated * 2 * Mathf.PI) * Vector2.up;
		}
        #endregion
    }
}
