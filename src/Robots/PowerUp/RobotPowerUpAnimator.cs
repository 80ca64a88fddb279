/*
 * Poses the robot according to the generator's arc power. Each update eases the power with Quartic
 * ease-in into t and advances a frame counter that drives a sine wave. It then moves the rest
 * points of neck, arms and legs and pulls the torso anchor. t scales both the main pose and the
 * wave, so zero power gives no wave. Setup freezes the robot's own posing and motion, and Shutdown
 * restores them and deactivates this object.
 */
using UnityEngine;
using Robots.Robot;
using CalterelEasing;
using TalveLio;

namespace Robots.PowerUp
{
	public class RobotPowerUpAnimator : RobotAnimator
	{

		#region Properties (1) 

		int WaveFrames { get; set; }

		#endregion Properties 


		#region Fields (10) 
		
		[SerializeField, Range(0, 180), Header("Neck")]
		public float NeckAngleStart;
		[SerializeField, Range(0, 180)]
		public float NeckAngleEnd;

		[SerializeField, Range(0, 1)]
		public float NeckExtensionStart;
		[SerializeField, Range(0, 1)]
		public float NeckExtensionEnd;

		[SerializeField, Range(0, 10)]
		public float NeckWaveAngle;
		
		[SerializeField, Range(0, 180), Header("Arm")]
		public float ArmAngleStart;
		[SerializeField, Range(0, 180)]
		public float ArmAngleEnd;

		[SerializeField, Range(0, 1)]
		public float ArmExtensionStart;
		[SerializeField, Range(0, 1)]
		public float ArmExtensionMid;
		[SerializeField, Range(0, 1)]
		public float ArmExtensionEnd;

		[SerializeField, Range(0, 10)]
		public float ArmWaveAngle;

		[SerializeField, Range(0, 10), Header("Leg")]
		public float LegWaveAngle;

		[SerializeField, Header("Torso"), Range(0, 1)]
		public float TorsoWaveAmplitude;

		[SerializeField, Range(1, 5)]
		public float TorsoPlaybackSpeedLimit;

		[SerializeField, Range(1, 100), Header("Wave")]
		public int WavePeriod;

		#endregion Fields 

		void PoseTorso(Torso torso, float t)
		{
			// Does nothing while the torso's dragger is active.
			if (!torso.Dragger.IsActive) {
				// WavePeriod * 1f forces float division. With WavePeriod 60 the sine completes one
				// cycle every 60 updates.
				float angle = 2 * Mathf.PI * WaveFrames / (WavePeriod * 1f);
				Vector2 target = torso.Anchor.Position + t * TorsoWaveAmplitude * Mathf.Sin(angle) * Vector2.up;
				// Pulls the anchor socket toward the anchor lifted by up to t times
				// TorsoWaveAmplitude, with the dragger's strength scale times the restorer
				// strength.
				torso.Mover.Pull(torso.AnchorSocket.Position, target, torso.Dragger.StrengthScale * torso.Restorer.Strength);
			}
		}

		void PoseArm(RoboLimb arm, float t)
		{
			Vector2 position = arm.Origin + CalculateArmRadius(arm, t) * CalculateArmDirection(arm, t);
			arm.Restorer.UpdateRestPoint(position);
		}

		void PoseNeck(RoboLimb neck, float t)
		{
			Vector2 position = neck.Origin + CalculateNeckRadius(neck, t) * CalculateNeckDirection(neck, t);
			neck.Restorer.UpdateRestPoint(position);
		}

		void PoseLeg(RoboLimb leg, float t)
		{
			Vector2 position = leg.Origin + CalculateLegRadius(leg, t) * CalculateLegDirection(leg, t);
			leg.Restorer.UpdateRestPoint(position);
		}

		Vector2 CalculateArmDirection(RoboLimb arm, float t)
		{	
			// The left arm negates both angle and wave, mirroring the right arm across the
			// downward axis.
			float multiplier = (arm.Type == LimbType.ArmLeft) ? -1 : 1;
			float regularAngle = multiplier * Sine.EaseInOut(ArmAngleStart, ArmAngleEnd, t);
			
			float waveAngle = 2 * Mathf.PI * WaveFrames / (WavePeriod * 1f);
			float waveOffset = multiplier * t * ArmWaveAngle * Mathf.Sin(waveAngle);
			
			return Quaternion.AngleAxis(regularAngle + waveOffset, Vector3.forward) * Vector2.down;
		}

		float CalculateArmRadius(RoboLimb arm, float t)
		{
			// There are two halves: t 0..0.5 eases start to mid with 2t, and t 0.5..1 eases mid to
			// end with 2t-1. Both halves meet at ArmExtensionMid when t is 0.5.
			float regularRadius = t < 0.5f ? 
				Sine.EaseInOut(ArmExtensionStart, ArmExtensionMid, 2 * t) : 
				Sine.EaseInOut(ArmExtensionMid, ArmExtensionEnd, 2 * t - 1);
			
			return regularRadius * arm.Length;
		}

		Vector2 CalculateNeckDirection(RoboLimb neck, float t)
		{
			float regularAngle = Sine.EaseInOut(NeckAngleStart, NeckAngleEnd, t);
			
			float waveAngle = 2 * Mathf.PI * WaveFrames / (WavePeriod * 1f);
			float waveOffset = t * NeckWaveAngle * Mathf.Sin(waveAngle);
			
			// Rotating about Vector3.back turns positive angles clockwise from straight up.
			return Quaternion.AngleAxis(regularAngle + waveOffset, Vector3.back) * Vector2.up;
		}

		float CalculateNeckRadius(RoboLimb neck, float t)
		{	
			float regularRadius = Sine.EaseInOut(NeckExtensionStart, NeckExtensionEnd, t);
			
			return regularRadius * neck.Length;
		}

		float CalculateLegRadius(RoboLimb leg, float t)
		{
			// Legs keep their full length, and only their wave angle changes.
			return leg.Length;
		}

		Vector2 CalculateLegDirection(RoboLimb leg, float t)
		{
			float multiplier = (leg.Type == LimbType.LegLeft) ? -1 : 1;
			
			float waveAngle = 2 * Mathf.PI * WaveFrames / (WavePeriod * 1f);
			float waveOffset = multiplier * t * LegWaveAngle * Mathf.Sin(waveAngle);
			
			return Quaternion.AngleAxis(waveOffset, Vector3.forward) * Vector2.down;
		}

		#region Methods (6) 

		public override void ApplyUpdate(RoboPuppet robot, Generator generator)
		{
			WaveFrames++;

			// Quartic ease-in keeps t small at low power (0.5 gives 0.0625), so the pose changes
			// mostly near full power.
			float t = Quartic.EaseIn(0, 1, generator.ArcPowerLevel);

			PoseTorso(robot.Torso, t);
			PoseNeck(robot.FindLimbByType(LimbType.Neck), t);
			PoseArm(robot.FindLimbByType(LimbType.ArmLeft), t);
			PoseArm(robot.FindLimbByType(LimbType.ArmRight), t);
			PoseLeg(robot.FindLimbByType(LimbType.LegLeft), t);
			PoseLeg(robot.FindLimbByType(LimbType.LegRight), t);
			// Throttle and playback speed use the raw power, not t. TorsoPlaybackSpeedLimit 3 at
			// power 0.5 gives speed 1.5.
			robot.SetMotorizedPartsThrottle(generator.ArcPowerLevel);
			robot.SetTorsoPlaybackSpeed(TorsoPlaybackSpeedLimit * generator.ArcPowerLevel);
		}

		public override void Setup(RoboPuppet robot)
		{
			robot.SetLimbsPoseable(false);
			robot.SetTorsoPlaybackSpeed(0);
			robot.SetMotorizedPartsThrottle(0);

			// At t 0 the legs point straight down at full length.
			PoseLeg(robot.FindLimbByType(LimbType.LegLeft), 0);
			PoseLeg(robot.FindLimbByType(LimbType.LegRight), 0);
		}

		public override void Shutdown(RoboPuppet robot)
		{
			robot.SetLimbsPoseable(true);
			robot.SetTorsoPlaybackSpeed(1);
			robot.SetMotorizedPartsThrottle(1);
			
			// Deactivating the object makes RobotMasterAnimator skip this animator in later calls
			// until it is reactivated.
			gameObject.SetActive(false);
		} 

		#endregion Methods 
	}
}
