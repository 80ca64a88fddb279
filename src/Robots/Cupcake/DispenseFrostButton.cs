/*
 * Links a button to the frost dispenser above it in the hierarchy. A user touch only bounces the
 * button, plays a tap sound and prompts a face reaction. Each robot limb touch plays a hit sound,
 * dispenses frost and pushes the button sideways. Limbs that are touching are tracked in a list,
 * so the child animator multiplexer gets 1 when a press starts and 0 only after the last limb lets
 * go.
 */
namespace Robots.Cupcake
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Robots.Robot;
	using MelvoRo;

	public class DispenseFrostButton : SequencerTrigger
	{
		[UnityEngine.SerializeField]
		private BounceScale m_BounceObject;
		[UnityEngine.SerializeField]
		private BouncePosition m_BouncePosition;
		[UnityEngine.SerializeField]
		private Vector3 m_BouncePositionPower = new Vector3(-0.2f,0,0);

		[System.NonSerialized]
		private DispenserFrost m_DispenserFrost;
		[System.NonSerialized]
		private RoboPuppet m_RoboPuppet;
		[System.NonSerialized]
		private RobotFaceReactionManager m_RobotFaceReactionManager;
		[System.NonSerialized]
		private JalteTra.AudioSet m_Audio;
		[System.NonSerialized]
		private MeshAnimatorMultiplexer m_Multiplexer;
		/// <summary>
		/// Limbs currently pressing the button, created lazily by LimbRefs.
		/// </summary>
		[System.NonSerialized]
		private List<RoboLimb> m_LimbRefs;

		private DispenserFrost DispenserFrost
		{
			get { return m_DispenserFrost = m_DispenserFrost ?? GetComponentInParent<DispenserFrost>(); }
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
	
		private void Execute()
		{
			DispenserFrost.DispenseFrost();
			BouncePositionObject.Bounce(BouncePositionPower);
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
			Audio.Play("Audio_Hit");
			Execute();
			// Every robot press sends 1, even while another limb is still holding the button down.
			Multiplexer.Stop(Multiplexer.Animator,1);
			LimbRefs.Add(limb);
		}

		protected override void OnRobotTouchEnd(RoboLimb limb)
		{
			base.OnRobotTouchEnd(limb);
			// Remove drops one matching entry and does nothing for a limb that was never added.
			// The count reaches zero only when begin and end calls pair up. For example, if two
			// limbs press and one leaves, the count is 1 and nothing is sent.
			LimbRefs.Remove(limb);
			if(LimbRefs.Count <= 0)
			{
				Multiplexer.Stop(Multiplexer.Animator,0);
			}
		}


		IEnumerator ButtonPress()
		{
			Multiplexer.Stop(Multiplexer.Animator,1);
			yield return new WaitForSeconds(0.33f);
			Multiplexer.Stop(Multiplexer.Animator,0);
		}
	}
}
