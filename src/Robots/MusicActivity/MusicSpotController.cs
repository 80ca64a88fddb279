/*
 * Runs the music activity spot through its appear and disappear coroutines, and turns player input
 * on only while the spot is fully shown. Appearing randomizes each instrument button, shows the
 * button root, snaps edge-anchored objects to the screen edges and runs the default
 * in-transitions. It then waits until every transition has stopped before enabling touch areas,
 * colliders and the continue button. Disappearing turns input and sequencer triggers off first,
 * runs all out-transitions to completion, lets the robot face react to leaving and release its
 * reaction, and finally deactivates the buttons. Child components are found once and cached,
 * except the colliders.
 */
using UnityEngine;
using System;
using System.Collections;
using CalterelTouch;

using Robots.Core;
using Robots.Cupcake;

namespace Robots.MusicActivity
{
	public class MusicSpotController : SpotController 
	{
		#region State
		[NonSerialized] TransitionInOut[] m_Transitions;
		[NonSerialized] TouchArea[] m_TouchAreas;
		[NonSerialized] Button_ExecuteIntrument[] m_Buttons;
		[NonSerialized] GameObject m_ButtonRoot;
		[NonSerialized] GameObject m_RootGameObject;
		[NonSerialized] PositionScreenEdgeAdjuster [] m_ScreenSizeConfiguredTransforms;
		[NonSerialized] Robots.Robot.SequencerTrigger [] m_SequencerTriggers;
		[NonSerialized] Cupcake.RobotFaceReactionManager m_RobotFaceReactionManager;
		#endregion

		#region Accessors
		TransitionInOut[] Transitions
		{
			get 
			{  
				m_Transitions = m_Transitions ?? GetComponentsInChildren<TransitionInOut>(); 
				return m_Transitions;
			}
		}
		TouchArea[] TouchAreas
		{
			get 
			{  
				m_TouchAreas = m_TouchAreas ?? GetComponentsInChildren<TouchArea>(); 
				return m_TouchAreas;
			}
		}
		Button_ExecuteIntrument[] Buttons
		{
			get 
			{  
				m_Buttons = m_Buttons ?? GetComponentsInChildren<Button_ExecuteIntrument>(true); 
				return m_Buttons;
			}
		}
		/// <summary>
		/// Not cached: each read searches the music game root again, inactive objects included, so
		/// colliders that appear after Awake are still toggled.
		/// </summary>
		Collider2D [] Colliders
		{
			get
			{
				return RootGameObject.GetComponentsInChildren<Collider2D>(true);
			}
		}
		GameObject ButtonRoot
		{
			get
			{
				m_ButtonRoot = m_ButtonRoot ?? GetComponentInChildren<Find_Buttons>(true).gameObject;
				return m_ButtonRoot;
			}
		}
		GameObject RootGameObject
		{
			get
			{
				m_RootGameObject = m_RootGameObject ?? GetComponentInChildren<Find_MusicGameRootGameObject>().gameObject;
				return m_RootGameObject;
			}
		}
		PositionScreenEdgeAdjuster [] ScreenSizeConfiguredTransforms
		{
			get 
			{  
				m_ScreenSizeConfiguredTransforms = m_ScreenSizeConfiguredTransforms ?? GetComponentsInChildren<PositionScreenEdgeAdjuster>(); 
				return m_ScreenSizeConfiguredTransforms;
			}
		}
		Robots.Robot.SequencerTrigger [] SequencerTriggers
		{
			get
			{
				m_SequencerTriggers = m_SequencerTriggers ?? GetComponentsInChildren<Robots.Robot.SequencerTrigger>(true);
				return m_SequencerTriggers;
			}
		}
		/// <summary>
		/// Looked up on this same object, not among its parents as the instruments do.
		/// </summary>
		public RobotFaceReactionManager RobotFaceReactionManager
		{
			get
			{
				m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponent<RobotFaceReactionManager>();
				return m_RobotFaceReactionManager;
			}
		}
		#endregion

		/// <summary>
		/// Buttons are switched on one by one while their root stays hidden, so showing the root in
		/// AppearAsync is enough to reveal them; colliders and touch areas stay off until the
		/// appear transition has finished.
		/// </summary>
		protected override void Awake() 
		{
			base.Awake();
			ToggleButtons(true);
			ToggleColliders(false);
			ToggleTouchAreas(false);
			ButtonRoot.SetActive(false);
		}
		public override IEnumerator AppearAsync (bool animated)
		{
			InitializeRandomInstruments();
			ButtonRoot.SetActive(true);
			NotifySpotControllerWillAppear(animated);
			SetTouchAreaCameras();
			SetUpScreenSizeDependentTransforms();
			// Touch areas and colliders are still off during this wait, so no instrument can be
			// played while objects are moving in.
			yield return StartCoroutine(TransitionIn());
			NotifySpotControllerDidAppear(animated);
			ToggleTouchAreas(true);
			ToggleColliders(true);
			ContinueButton.Show();
		}
		public override IEnumerator DisappearAsync (bool animated)
		{
			ContinueButton.Hide();
			// Each trigger is disabled and also force-released, so a trigger that is held when the
			// spot starts leaving does not stay pressed.
			ToggleSequencerTriggers(false);
			ToggleColliders(false);
			ToggleTouchAreas(false);
			NotifySpotControllerWillDisappear(animated);
			yield return StartCoroutine(TransitionOut());
			RobotFaceReactionManager.React_LeaveActivity(RootGameObject.transform);
			RobotFaceReactionManager.ReleaseReaction();
			NotifySpotControllerDidDisappear(animated);
			ToggleButtons(false);
		}
		/// <summary>
		/// Only transitions flagged DefaultTransitionIn are started, but the wait checks every
		/// transition, so one that is already running also delays completion.
		/// </summary>
		IEnumerator TransitionIn()
		{
			foreach(TransitionInOut t in Transitions)
			{
				if(t.DefaultTransitionIn)
				{
					t.TransitionIn();
				}
			}
			while(IsTransitioning())
			{
				yield return null;	
			}
		}
		/// <summary>
		/// Unlike TransitionIn, this starts every transition whatever its flag says.
		/// </summary>
		IEnumerator TransitionOut()
		{
			foreach(TransitionInOut t in Transitions)
			{
				t.TransitionOut();
			}
			while(IsTransitioning())
			{
				yield return null;	
			}
		}
		/// <summary>
		/// True while any transition reports IsRunning; with no transitions it returns false at
		/// once, so both waits end without yielding a frame.
		/// </summary>
		bool IsTransitioning()
		{
			foreach(TransitionInOut t in Transitions)
			{
				if(t.IsRunning)
				{
					return true;
				}
			}
			return false;
		}	
		void ToggleTouchAreas(bool on)
		{
			foreach(TouchArea area in TouchAreas)
			{
				area.enabled = on;
			}	
		}
		void ToggleButtons(bool on)
		{
			foreach(Button_ExecuteIntrument button in Buttons)
			{
				button.gameObject.SetActive(on);
			}
		}
		void ToggleColliders(bool on)
		{
			foreach(Collider2D collider in Colliders)
			{
				collider.enabled = on;
			}
		}
		void SetUpScreenSizeDependentTransforms()
		{
			foreach(PositionScreenEdgeAdjuster t in ScreenSizeConfiguredTransforms)
			{
				t.AdjustPosition();
			}
		}
		void ToggleSequencerTriggers(bool on)
		{
			foreach(Robots.Robot.SequencerTrigger trigger in SequencerTriggers)
			{
				trigger.IsSequencerEnabled = on;
				trigger.ForceRelease();
			}
		}
		void InitializeRandomInstruments()
		{
			foreach(Button_ExecuteIntrument button in Buttons)
			{
				button.RandomizeInstrument();
			}
		}
	}
}
