/*
 * Runs the power-up spot. On appear it prepares the robot, starts a per-frame loop and slides the
 * generator in. On disappear it shuts the robot animators down, quiets the arc and slides the
 * generator out. The loop updates the generator, then the robot animators with it, then compares
 * the arc power level with ChargedPowerLevel to switch between idle and charged.
 */
using UnityEngine;
using System.Collections;
using Robots.Robot;
using JalteTra;

namespace Robots.PowerUp
{
	public class PowerUpSpotController : Robots.Core.SpotController
	{
		#region Properties (2) 

		bool IsCharged { get; set; }

		#endregion Properties 


		#region Fields (4) 

		[SerializeField, Range(0, 1), Header("Power Level")]
		public float ChargedPowerLevel;

		[SerializeField, Header("Expressions")]
		public Robot.FaceExpressionType IdleExpression;
		[SerializeField]
		public Robot.FaceExpressionType[] ChargedExpresions;

		PowerUpSpotAnimator m_Animator;
		Generator m_Generator;
		RobotMasterAnimator m_RobotAnimator;
		AudioSet m_AudioSet;

		#endregion Fields 
		#region Properties (4) 

		PowerUpSpotAnimator Animator {
			get {
				m_Animator = m_Animator ?? GetComponentInChildren<PowerUpSpotAnimator>();
				return m_Animator;
			}
		}

		Generator Generator {
			get {
				m_Generator = m_Generator ?? GetComponentInChildren<Generator>();
				return m_Generator;
			}
		}

		RobotMasterAnimator RobotAnimator {
			get {
				m_RobotAnimator = m_RobotAnimator ?? GetComponentInChildren<RobotMasterAnimator>();
				return m_RobotAnimator;
			}
		}

		AudioSet AudioSet {
			get {
				m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
				return m_AudioSet;
			}
		}

		#endregion Properties 
		#region Methods (6) 

		IEnumerator ApplyUpdate()
		{
			// Runs once per frame until this component is disabled or its object deactivated. The
			// generator updates first so the animators and the charge check see this frame's power
			// level.
			while (isActiveAndEnabled) {
				Generator.ApplyUpdate();
				RobotAnimator.ApplyUpdate(Robot, Generator);
				DetectCharged();
				
				yield return null;
			}
		}

		public override IEnumerator AppearAsync(bool animated)
		{
			SetTouchAreaCameras();

			SetHeadsIgnoreTapTorso(true);

			PlayIdleExpression();
			RobotAnimator.Setup(Robot);
			StartCoroutine(ApplyUpdate());
			
			NotifySpotControllerWillAppear(animated);
			
			yield return StartCoroutine(Animator.AppearAsync(animated));
			
			NotifySpotControllerDidAppear(animated);
			
			ContinueButton.Show();
		}

		public override IEnumerator DisappearAsync(bool animated)
		{
			SetHeadsIgnoreTapTorso(false);

			RobotAnimator.Shutdown(Robot);
			Generator.QuietArc();

			NotifySpotControllerWillDisappear(animated);
			
			yield return StartCoroutine(Animator.DisappearAsync(animated));
			
			NotifySpotControllerDidDisappear(animated);
			
			yield break;
		}

		void DetectCharged()
		{
			// One threshold works both ways. At ChargedPowerLevel or above it latches the
			// generator, lets heads react to torso taps, shows a charged face and plays the sting,
			// and dropping below returns to idle.
			if (IsCharged) {
				if (Generator.ArcPowerLevel < ChargedPowerLevel) {
					IsCharged = false;
					PlayIdleExpression();
					SetHeadsIgnoreTapTorso(true);
				}
			}else{
				if (Generator.ArcPowerLevel >= ChargedPowerLevel) {
					IsCharged = true;
					Generator.IsLatched = true;
					SetHeadsIgnoreTapTorso(false);
					PlayChargedExpression();
					PlayPowerSting(); 
				}
			}
		}

		void PlayChargedExpression()
		{	
			// Random.Range with ints excludes the upper bound, so any entry can be picked, and the
			// array needs at least one entry.
			Robot.SetFaceExpressionType(ChargedExpresions[Random.Range(0, ChargedExpresions.Length)]);
		}

		void PlayIdleExpression()
		{
			Robot.SetFaceExpressionType(IdleExpression);
		}

		void PlayPowerSting()
		{
			if (AudioSet) {
				AudioSet.Play("Power Sting");
			}
		}

		void SetHeadsIgnoreTapTorso(bool value)
		{
			foreach (var head in Robot.Heads) {
				head.IgnoreTapTorso = value;
			}
		} 

		#endregion Methods 
	}
}
