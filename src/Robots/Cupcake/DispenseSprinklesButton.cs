/*
 * Links a button to the sprinkle dispenser above it in the hierarchy. A user touch only bounces
 * the button, plays a tap sound and prompts a face reaction. Each robot limb touch dispenses
 * sprinkles, plays a hit sound and pushes the button sideways. Pressing limbs are kept in a list,
 * so the child animator multiplexer gets 1 at every press and 0 once the list is empty again.
 */
namespace Robots.Cupcake
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Robots.Robot;
	using MelvoRo;

	public class DispenseSprinklesButton : SequencerTrigger
	{
		[UnityEngine.SerializeField]
		private BounceScale m_BounceObject;
		[UnityEngine.SerializeField]
		private BouncePosition m_BouncePosition;
		[UnityEngine.SerializeField]
		private Vector3 m_BouncePositionPower = new Vector3(0.2f,0,0);

		[System.NonSerialized]
		private DispenserSprinkle m_DispenserSprinkle;
		[System.NonSerialized]
		private RoboPuppet m_RoboPuppet;
		[System.NonSerialized]
		private RobotFaceReactionManager m_RobotFaceReactionManager;
		[System.NonSerialized]
		private JalteTra.AudioSet m_Audio;
		[System.NonSerialized]
		private MeshAnimatorMultiplexer m_Multiplexer;
		/// <summary>
		/// Limbs currently holding the button down, created lazily on first use.
		/// </summary>
		[System.NonSerialized]
		private List<RoboLimb> m_LimbRefs;

		private DispenserSprinkle DispenserSprinkle
		{
			get { return m_DispenserSprinkle = m_DispenserSprinkle ?? GetComponentInParent<DispenserSprinkle>(); }
		}
		private BounceScale BounceObject
		{
			get { return m_BounceObject; }
		}

		private BouncePosition BouncePositionObject
		{
			get { return m_BouncePosition; }
		}
		private Vector3 BouncePositionPower
		{
			get { return m_BouncePositionPower; }
		}
		private RoboPuppet RobotPuppet
		{
			get { return m_RoboPuppet = m_RoboPuppet ?? FindObjectOfType<RoboPuppet>(); }
		}
		public RobotFaceReactionManager RobotFaceReactionManager
		{
			get { return m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>(); }
		}
		private JalteTra.AudioSet Audio
		{
			get { return m_Audio = m_Audio ?? GetComponent<JalteTra.AudioSet>(); }
		}
		private MeshAnimatorMultiplexer Multiplexer
		{
			get { return m_Multiplexer = m_Multiplexer ?? GetComponentInChildren<MeshAnimatorMultiplexer>(); }
		}
		private List<RoboLimb> LimbRefs
		{
			get { return m_LimbRefs = m_LimbRefs ?? new List<RoboLimb>(); }
		}

		protected override void OnUserTouchBegin()
		{
			base.OnUserTouchBegin ();
			BounceObject.Bounce(0.1f);
			RobotFaceReactionManager.React_Normal(Transform);
			Audio.Play("Audio_Tap");
		}

		protected override void OnUserTouchEnd()
		{
			base.OnUserTouchEnd ();
		}
		protected override void OnRobotTouchBegin(RoboLimb limb)
		{
			base.OnRobotTouchBegin(limb);
			// Each robot press adds one request to the dispenser's queue, which is capped at four.
			// Rapid presses therefore queue extra batches instead of starting parallel ones.
			Execute();
			Multiplexer.Stop(Multiplexer.Animator,1);
			LimbRefs.Add(limb);
		}

		protected override void OnRobotTouchEnd(RoboLimb limb)
		{
			base.OnRobotTouchEnd(limb);
			// One entry is removed per end call. With two limbs down, the release of the first
			// leaves a count of 1, so the animator keeps the pressed value until the second lets
			// go.
			LimbRefs.Remove(limb);
			if(LimbRefs.Count <= 0)
			{
				Multiplexer.Stop(Multiplexer.Animator,0);
			}
		}

	
		private void Execute()
		{
			// Here the hit sound is part of Execute, so any caller of Execute also plays it.
			Audio.Play("Audio_Hit");
			DispenserSprinkle.DispenseSprinkle();
			BouncePositionObject.Bounce(BouncePositionPower);
		}


		IEnumerator ButtonPress()
		{
			Multiplexer.Stop(Multiplexer.Animator,1);
			yield return new WaitForSeconds(0.33f);
			Multiplexer.Stop(Multiplexer.Animator,0);
		}
	}
}
