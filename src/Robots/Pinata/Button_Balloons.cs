/*
 * A button that reacts to two kinds of contact. A user touch only gives feedback: a scale bounce,
 * a press sound and a face reaction. A robot limb entering fires a balloon through the
 * BalloonManager found in a parent, bounces the button upward and holds the multiplexer's animator
 * on index 1. Entering limbs are counted in a list, so the animator goes back to index 0 only
 * after the last limb has left.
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
	public class Button_Balloons : SequencerTrigger
	{
		#region CachedFields
		
		/// <summary>
		/// Not serialized, so each starts null and is filled by its property below on first access.
		/// </summary>
		[System.NonSerialized] private BouncePosition m_BouncePosition;
		[System.NonSerialized] private BounceScale m_BounceScale;
		[System.NonSerialized] private BalloonManager m_BalloonManager;
		[System.NonSerialized] private AudioSet m_Audio;
		[System.NonSerialized] private  MeshAnimatorMultiplexer m_Multiplexer;
		[System.NonSerialized] private RobotFaceReactionManager m_RobotFaceReactionManager;
		
		[System.NonSerialized] private List<RoboLimb> m_LimbRefs;
		#endregion


		#region Properties
		
		/// <summary>
		/// Each accessor looks up its component once and caches it; GetComponentInChildren and
		/// GetComponentInParent also search this object itself.
		/// </summary>
		private BouncePosition BouncePosition { get { m_BouncePosition = m_BouncePosition ?? GetComponentInChildren<BouncePosition>(); return m_BouncePosition; } }	
		private BounceScale BounceScale { get { m_BounceScale = m_BounceScale ?? GetComponentInChildren<BounceScale>(); return m_BounceScale; } }	
		private AudioSet Audio { get { m_Audio = m_Audio ?? GetComponent<AudioSet>(); return m_Audio; } }	
		private BalloonManager BalloonManager { get { m_BalloonManager = m_BalloonManager ?? GetComponentInParent<BalloonManager>(); return m_BalloonManager; } }
		public RobotFaceReactionManager RobotFaceReactionManager { get { m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>(); return m_RobotFaceReactionManager; } }
		private  MeshAnimatorMultiplexer Multiplexer { get { m_Multiplexer = m_Multiplexer ?? GetComponent<MeshAnimatorMultiplexer>(); return m_Multiplexer; } }
		
		/// <summary>
		/// Holds every limb currently inside the button. A limb that enters twice is stored twice
		/// and needs two exits to be removed.
		/// </summary>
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
			
			BalloonManager.ShootBalloon();
			
			BouncePosition.Bounce(BouncePosition.Transform.up * 0.2f);	
			
			// Index 1 is the state the coroutine below labels Button Pressed. It stays held until
			// OnLimbExit empties the list.
			Multiplexer.Stop(Multiplexer.Animator, 1);
			
			LimbRefs.Add(limb);
		}
		
		protected override void OnLimbExit(RoboLimb limb )
		{
			OnRobotTouchEnd(limb);
			
			LimbRefs.Remove(limb);
			// Remove drops one matching entry. If the limb was not in the list nothing changes, so
			// an empty list still resets to index 0 here.
			if(LimbRefs.Count <= 0)
			{
				Multiplexer.Stop(Multiplexer.Animator, 0);
			}
		}
		
		protected override void OnRobotTouchBegin( RoboLimb limb )
		{
			base.OnRobotTouchBegin ( limb );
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
