/*
 * A button that gives press feedback on a user touch and fires a confetti party from the
 * ConfettiManager in a parent when a robot limb enters. On each limb entry it plays two hit
 * sounds, bounces upward and holds the multiplexer's animator on index 1. Entering limbs are
 * tracked in a list, and the animator returns to index 0 once the last limb has left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelvoRo;
using JalteTra;
using TalveLio;
using Robots.Robot;
using Robots.Cupcake;

namespace Robots.Pinata
{
	public class Button_Confetti : SequencerTrigger
	{
		#region CachedFields

		/// <summary>
		/// Not serialized, so each starts null and is filled by its property on first access.
		/// </summary>
		[System.NonSerialized] private ConfettiManager m_ConfettiManager;
		[System.NonSerialized] private BouncePosition m_BouncePosition;
		[System.NonSerialized] private BounceScale m_BounceScale;
		[System.NonSerialized] private RobotFaceReactionManager m_RobotFaceReactionManager;
		
		[System.NonSerialized] private AudioSet m_Audio;
		[System.NonSerialized] private  MeshAnimatorMultiplexer m_Multiplexer;
		
		/// <summary>
		/// Every limb currently inside; duplicates are kept, so a limb that entered twice must exit
		/// twice.
		/// </summary>
		[System.NonSerialized] private List<RoboLimb> m_LimbRefs;
		#endregion


		#region Properties

		private BouncePosition BouncePosition { get { m_BouncePosition = m_BouncePosition ?? GetComponentInChildren<BouncePosition>(); return m_BouncePosition; } }	
		private BounceScale BounceScale { get { m_BounceScale = m_BounceScale ?? GetComponentInChildren<BounceScale>(); return m_BounceScale; } }	
		
		
		private AudioSet Audio { get { m_Audio = m_Audio ?? GetComponent<AudioSet>(); return m_Audio; } }	
		private ConfettiManager ConfettiManager { get { m_ConfettiManager = m_ConfettiManager ?? GetComponentInParent<ConfettiManager>(); return m_ConfettiManager; } }
		public RobotFaceReactionManager RobotFaceReactionManager { get { m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>(); return m_RobotFaceReactionManager; } }
		private  MeshAnimatorMultiplexer Multiplexer { get { m_Multiplexer = m_Multiplexer ?? GetComponent<MeshAnimatorMultiplexer>(); return m_Multiplexer; } }
		
		private List<RoboLimb> LimbRefs { get { m_LimbRefs = m_LimbRefs ?? new List<RoboLimb>(); return m_LimbRefs; } }
		
		#endregion

		protected override void OnUserTouchBegin()
		{
			BounceScale.Bounce(0.1f);
			Audio.Play("Audio_ButtonPress");
			RobotFaceReactionManager.React_Normal(Transform);
		}
		
		protected override void OnUserTouchEnd()
		{
		}
		
		protected override void OnLimbEnter(  RoboLimb limb )
		{
			OnRobotTouchBegin(limb);
			
			Audio.Play("Audio_Hit");
			Audio.Play("Audio_Hit_Party");
			
			// Each call spends up to the manager's party amount of pooled confetti and feeds its
			// rapid-repeat counter, so quick repeated hits can lead to the exhausted face
			// reaction.
			ConfettiManager.ShootConfettiParty();
			
			// Held on index 1 until OnLimbExit finds the limb list empty.
			Multiplexer.Stop(Multiplexer.Animator, 1);
			
			LimbRefs.Add(limb);
		}
		
		protected override void OnLimbExit(RoboLimb limb )
		{
			OnRobotTouchEnd(limb);
			
			LimbRefs.Remove(limb);
			// Removing a limb that was never added changes nothing, and an empty list still resets
			// to index 0.
			if(LimbRefs.Count <= 0)
			{
				Multiplexer.Stop(Multiplexer.Animator, 0);
			}
		}
		
		protected override void OnRobotTouchBegin( RoboLimb limb )
		{
			base.OnRobotTouchBegin ( limb );
			
			// The upward bounce lives here, not in OnLimbEnter, so it runs on every call of this
			// method, which OnLimbEnter makes first.
			BouncePosition.Bounce(BouncePosition.Transform.up * 0.2f);		
		}
		
		protected override void OnRobotTouchEnd( RoboLimb limb )
		{
			base.OnRobotTouchEnd ( limb );
		}
		
		private IEnumerator ButtonPress()
		{
			// Set it to Button Pressed
			Multiplexer.Stop(Multiplexer.Animator, 1);

			yield return new WaitForSeconds ( 0.33f );

			// Set it back to normal connected state
			Multiplexer.Stop(Multiplexer.Animator, 0);
		}
	}
}
