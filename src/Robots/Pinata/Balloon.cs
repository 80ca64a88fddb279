/*
 * A pooled balloon that floats upward after the manager launches it, and pops when a robot limb
 * hits it or PopBalloon is called. Taking it from the pool resets it: a random balloon mesh is
 * chosen, its sideways sway is randomized and its input is enabled again. FloatUp then moves it
 * every frame from a single coroutine. Popping plays the chosen mesh animation and swaps in a
 * coroutine that waits for that animation to end. The balloon goes back to the manager's pool
 * either when the pop animation ends or when it floats above y 5.5.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalveLio;
using MelvoRo;
using Robots.Cupcake;

namespace Robots.Pinata
{
	public class Balloon : Robot.SequencerTrigger, IComponentPoolElement {

		#region State
		[NonSerialized] BounceScale m_BounceScale;	
		[NonSerialized] JalteTra.AudioSet m_Audio;
		[NonSerialized] BalloonManager m_BalloonManager;
		[NonSerialized] Effect_LocalHorizontalSineMotion m_XSineMotion;
		[NonSerialized] MeshAnimatorMultiplexer m_Multiplexer;
		[NonSerialized] List<string> m_PossibleBalloons;
		[NonSerialized] public RobotFaceReactionManager m_RobotFaceReactionManager;
		[NonSerialized] public Collider2D m_Collider;
		[NonSerialized] Transform m_Rope;
		#endregion
		#region Inspector
		[SerializeField] Vector3 m_Gravity = new Vector3(0, -0.01f, 0);
		[SerializeField] float m_Boyancy = 1f;
		[SerializeField] float m_AirResistance = 0.1f;
		#endregion
		#region Accessors
		Vector3 Velocity { get; set; }
		BounceScale BounceScale 
		{ 
			get 
			{ 
				m_BounceScale = m_BounceScale ?? GetComponentInChildren<BounceScale>(); 
				return m_BounceScale; 
			} 
		}
		JalteTra.AudioSet Audio
		{
			get 
			{
				m_Audio = m_Audio ?? GetComponent<JalteTra.AudioSet>();	
				return m_Audio;
			}
		}
		float Boyancy { get { return m_Boyancy; } }
		float AirResistance { get { return m_AirResistance; } }
		BalloonManager BalloonManager
		{
			get
			{
				return m_BalloonManager = m_BalloonManager ?? GetComponentInParent<BalloonManager>();
			}
		}
		/// <summary>
		/// Not cached: it reads the sway component on the animator chosen last, so it only means
		/// something after RandomizeAsset has set CurrentBalloonMeshAnimationName.
		/// </summary>
		Effect_LocalHorizontalSineMotion XSineMotion
		{
			get
			{
				return Multiplexer.GetAnimator(CurrentBalloonMeshAnimationName).GetComponent<Effect_LocalHorizontalSineMotion>();
			}
		}
		MeshAnimatorMultiplexer Multiplexer
		{
			get 
			{
				m_Multiplexer = m_Multiplexer ?? GetComponent<MeshAnimatorMultiplexer>();
				return m_Multiplexer;
			}
		}
		bool IsFloating { get; set; }
		/// <summary>
		/// Names of every MeshAnimationSource object below the balloon, inactive ones included,
		/// gathered once; these names are the keys passed to the multiplexer.
		/// </summary>
		List<string> PossibleBalloons 
		{ 
			get 
			{
				if(m_PossibleBalloons == null)
				{
					m_PossibleBalloons = new List<string>();

					MeshAnimationSource [] sources = GetComponentsInChildren<MeshAnimationSource>(true);
					foreach(MeshAnimationSource s in sources)
					{
						m_PossibleBalloons.Add(s.gameObject.name);
					}
				}
				return m_PossibleBalloons;
			}
		}
		string CurrentBalloonMeshAnimationName { get; set; }
		public RobotFaceReactionManager RobotFaceReactionManager
		{
			get
			{
				m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInParent<RobotFaceReactionManager>();
				return m_RobotFaceReactionManager;
			}
		}
		Collider2D Collider
		{
			get
			{
				m_Collider = m_Collider ?? GetComponent<Collider2D>();
				return m_Collider;
			}
		}
		Transform Rope
		{
			get
			{
				m_Rope = m_Rope ?? GetComponentInChildren<Rope>(true).GetComponent<Transform>();
				return m_Rope;
			}

		}
		Vector3 Gravity { get { return m_Gravity; } }
		Coroutine CurrentUpdateRef { get; set; }
		MelvoRo.MeshAnimator CurrentAnimator { get; set; }
		#endregion

		#region IPoolElement functions
		/// <summary>
		/// Undoes everything PopBalloon switched off: the rope is shown, the touch area, collider
		/// and sequencer are enabled again, and IsFloating is set so the balloon can pop again.
		/// </summary>
		public void OnDepool (IComponentPool pool)
		{
			BounceScale.NormalizeBounce();
			gameObject.SetActive(true);
			Velocity = Vector3.zero;
			RandomizeAsset();
			XSineMotion.RandomizeValue();
			IsFloating = true;
			RobotFaceReactionManager.React_Balloons(Transform);
			Rope.gameObject.SetActive(true);
			TouchArea.enabled = true;
			Collider.enabled = true;
			IsSequencerEnabled = true;
		}
		public void OnRepool (IComponentPool pool)
		{
			gameObject.SetActive(false);
			StopCurrentUpdate();
			RobotFaceReactionManager.DoneLookingAt(Transform);
		}
		#endregion
		protected override void OnUserTouchBegin()
		{
			BounceScale.Bounce(0.1f);		
			Audio.Play("Audio_Tap");
			RobotFaceReactionManager.Look(Transform, false);
		}
		protected override void OnUserTouchEnd ()
		{
		}
		/// <summary>
		/// A limb pops the balloon when its end velocity magnitude is above 0.1 or when the balloon
		/// is that limb's target; a slow touch from a limb that is not aimed at it does nothing.
		/// </summary>
		protected override void OnLimbEnter(Robot.RoboLimb limb)
		{
			if(limb.Mover.EndVelocity.magnitude > 0.1f || IsLimbTarget(limb))
			{
				BounceScale.Bounce(0.1f);		
				Audio.Play("Audio_Hit");
				PopBalloon();
			}
		}
		protected override void OnLimbExit(Robot.RoboLimb limb)
		{
		}
		protected override void OnRobotTouchBegin(Robot.RoboLimb limb)
		{
			base.OnRobotTouchBegin(limb);
		}
		protected override void OnRobotTouchEnd(Robot.RoboLimb limb)
		{
			base.OnRobotTouchEnd(limb);
		}
		public void FloatUp()
		{
			StopCurrentUpdate();
			CurrentUpdateRef = StartCoroutine(UpdateFloatUp());
			RobotFaceReactionManager.React_Balloons(Transform);
			RobotFaceReactionManager.Look(Transform, true);
			Velocity = new Vector3(0, 0.5f, 0);
		}
		/// <summary>
		/// Runs per frame and is not scaled by Time.deltaTime. With the default buoyancy 1 and air
		/// resistance 0.1, velocity goes from 0.5 to 1.35 and then to 2.115, and it approaches 9
		/// per frame, where the added 1 and the 10 percent loss balance out.
		/// </summary>
		IEnumerator UpdateFloatUp()
		{
			while(true)
			{
				Velocity += Vector3.up * Boyancy;
				Velocity -= Velocity * AirResistance;
				Transform.position += Velocity;
				if(Transform.position.y > 5.5f)
				{
					BalloonManager.Pool.Repool(this);
				}
				yield return null;	
			}
		}
		/// <summary>
		/// Hides the rope at once, then waits for the pop animation started in PopBalloon to stop
		/// before putting the balloon back in the pool.
		/// </summary>
		IEnumerator BalloonPopping()
		{
			Rope.gameObject.SetActive(false);
			while(CurrentAnimator.IsPlaying)
			{
				yield return null;
			}
			BalloonManager.Pool.Repool(this);
		}
		/// <summary>
		/// The rope is reparented to the chosen animator at a fixed local offset, so it follows
		/// that mesh; the animator is stopped here and only played when the balloon pops.
		/// </summary>
		void RandomizeAsset()
		{
			CurrentBalloonMeshAnimationName = PossibleBalloons[UnityEngine.Random.Range(0, PossibleBalloons.Count)];
			MeshAnimator animator = Multiplexer.GetAnimator(CurrentBalloonMeshAnimationName);
			Multiplexer.Stop(animator);
			Rope.parent = animator.transform;
			Rope.localPosition = Vector3.zero + new Vector3(0.02f, 0, 0.1f);
		}
		/// <summary>
		/// IsFloating guards against a second pop: only the first call disables input, plays the
		/// animation and replaces the float coroutine with BalloonPopping.
		/// </summary>
		public void PopBalloon()
		{
			if(IsFloating)
			{
				ForceRelease();
				Velocity = Vector3.up * 0.001f;
				CurrentAnimator = Multiplexer.GetAnimator(CurrentBalloonMeshAnimationName);
				Multiplexer.Play(CurrentAnimator);
				IsFloating = false;
				RobotFaceReactionManager.React_BalloonPop(Transform);
				TouchArea.enabled = false;
				Collider.enabled = false;
				IsSequencerEnabled = false;
				StopCoroutine(CurrentUpdateRef);
				CurrentUpdateRef = StartCoroutine(BalloonPopping());
				RobotFaceReactionManager.DoneLookingAt(Transform);
			}
		}
		void StopCurrentUpdate()
		{
			if(CurrentUpdateRef != null)
			{
				StopCoroutine(CurrentUpdateRef);
				CurrentUpdateRef = null;
			}
		}
	}
}
