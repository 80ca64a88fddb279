/*
 * Turns robot contact into conveyor belt movement. A robot limb touching the lever wobbles its
 * pole, plays a hit sound and steps the scene's belt forward or back, while a user touch only
 * gives feedback. Every collaborator apart from the serialized pole and bounce object is looked up
 * on first use and cached.
 */
namespace Robots.Cupcake
{
	using UnityEngine;
	using Robots.Robot;

	public class ControlLever : Robot.SequencerTrigger
	{
		[UnityEngine.SerializeField]
		private WobblyPoleMotion m_LeverPole;
		[UnityEngine.SerializeField]
		private bool m_MoveBeltRight = true;
		[UnityEngine.SerializeField]
		private BounceScale m_BounceObject;

		[System.NonSerialized]
		private ConveyerBelt m_ConveyerBelt;
		[System.NonSerialized]
		private RobotFaceReactionManager m_RobotFaceReactionManager;
		[System.NonSerialized]
		private JalteTra.AudioSet m_Audio;

		public ConveyerBelt ConveyerBelt
		{
			// Searched for across the whole scene on first access, then reused from the field.
			get { return m_ConveyerBelt = m_ConveyerBelt ?? FindObjectOfType<ConveyerBelt>(); }
		}
		public bool MoveBeltRight
		{
			get { return m_MoveBeltRight; }
		}

		private BounceScale BounceObject
		{
			get { return m_BounceObject; }
		}
		public RobotFaceReactionManager RobotFaceReactionManager
		{
			get { return m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>(); }
		}
		private JalteTra.AudioSet Audio
		{
			get { return m_Audio = m_Audio ?? GetComponent<JalteTra.AudioSet>(); }
		}
		protected override void OnUserTouchBegin()
		{
			base.OnUserTouchBegin ();
			Audio.Play("Audio_Tap");
			RobotFaceReactionManager.React_Normal(Transform);
			BounceObject.Bounce(0.1f);
		}

		protected override void OnUserTouchEnd()
		{
			base.OnUserTouchEnd ();
		}

		protected override void OnRobotTouchBegin (RoboLimb limb)
		{
			base.OnRobotTouchBegin (limb);
			// Only robot touches move the belt, and the inspector flag picks the direction. Two
			// levers set opposite ways can therefore step through the items both forward and back.
			Execute();
		}

		protected override void OnRobotTouchEnd (RoboLimb limb)
		{
			base.OnRobotTouchEnd (limb);
		}

		private void Execute()
		{
			m_LeverPole.Wobble();
			Audio.Play("Audio_Hit");
			if(MoveBeltRight)
			{
				ConveyerBelt.NextItem();
			}
			else
			{
				ConveyerBelt.PreviousItem();
			}
		}
	}
}
