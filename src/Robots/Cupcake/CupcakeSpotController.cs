/*
 * Runs the cupcake activity's appear and disappear sequences as coroutines, using child components
 * found lazily in its hierarchy. AppearAsync positions things for the screen, waits until every
 * TransitionInOut child stops running, advances the conveyer belt, and only then turns touch input
 * on. DisappearAsync first turns input off and clears queues, then runs the out-transition, and
 * after it cleans up the sequencer triggers and the robot face. Touch areas and colliders stay off
 * from Awake until an appear completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalterelTouch;
using UnityEngine;
using Robots.MusicActivity;
using Robots.Robot;

namespace Robots.Cupcake
{
    /// <summary>
    /// This controls the cupcake spot, including
    /// 1. Initial state of the cupcake spot
    /// 2. Transitioning in/out between scenes
    /// 3. Enabling/disabling touches
    /// </summary>
	public class CupcakeSpotController : Robots.Core.SpotController 
	{
		[NonSerialized]
		TransitionInOut[]				m_Transitions;

		[NonSerialized]
		ConveyerBelt					m_ConveyerBelt;

		[NonSerialized]
		TouchArea[]						m_TouchAreas;

		[NonSerialized]
		Collider2D[]					m_Colliders;

		[NonSerialized]
		GameObject						m_RootGameObject;

		[NonSerialized]
		PositionRelativeToScreenSizeAdjuster[]
										m_ScreenSizeConfiguredTransforms;

		[NonSerialized]
		SequencerTrigger[]				m_SequencerTriggers;

		[NonSerialized]
		DispenserFrost					m_DispenserFrost;

		[NonSerialized]
		DispenserSprinkle				m_DispenserSprinkle;

		[NonSerialized]
		RobotFaceReactionManager		m_RobotFaceReactionManager;

		TransitionInOut[] Transitions
		{
			get 
			{ 
				// Cached on first read and searched without inactive objects, so a transition that
				// is inactive at that moment is never started or waited on.
				return m_Transitions ?? (m_Transitions = GetComponentsInChildren<TransitionInOut>()); 
			}
		}

		ConveyerBelt ConveyerBelt
		{
			get { return (m_ConveyerBelt = m_ConveyerBelt ?? GetComponentInChildren<ConveyerBelt>(true)); }
		}

		DispenserFrost DispenserFrost
		{
			get 
			{ 
				return m_DispenserFrost = m_DispenserFrost ?? GetComponentInChildren<DispenserFrost>(true); 
			}
		}

        DispenserSprinkle DispenserSprinkle
		{
			get 
			{ 
				return m_DispenserSprinkle = m_DispenserSprinkle ?? GetComponentInChildren<DispenserSprinkle>(true); 
			}
		}

		TouchArea[] TouchAreas
		{
			get { return m_TouchAreas ?? (m_TouchAreas = GetComponentsInChildren<TouchArea>(true)); }
		}

		Collider2D[] Colliders
		{
			// Not cached: each call searches the root again, including inactive objects, so
			// colliders added later under the root are toggled too.
			get { return RootGameObject.GetComponentsInChildren<Collider2D>(true); }
		}

		GameObject RootGameObject
		{
			// The root is the first active object carrying Find_CupcakeGameRootGameObject. If none
			// is found, reading .gameObject on the null result throws.
			get { return m_RootGameObject ?? ( m_RootGameObject = GetComponentInChildren<Find_CupcakeGameRootGameObject>().gameObject ); }
		}

		PositionRelativeToScreenSizeAdjuster[] ScreenSizeConfiguredTransforms
		{
			get
			{
                return m_ScreenSizeConfiguredTransforms ?? (m_ScreenSizeConfiguredTransforms = GetComponentsInChildren<PositionRelativeToScreenSizeAdjuster>());
			}
		}

		SequencerTrigger[] SequencerTriggers
		{
			// Includes inactive objects, so triggers deactivated at the end of DisappearAsync are
			// still found on later calls.
			get { return m_SequencerTriggers ?? (m_SequencerTriggers = GetComponentsInChildren<SequencerTrigger>(true)); }
		}

		public RobotFaceReactionManager RobotFaceReactionManager
		{
			get { return (m_RobotFaceReactionManager = m_RobotFaceReactionManager ?? GetComponentInChildren<RobotFaceReactionManager>()); }
		}

		// Awake
		// On Awake, the colliders on the cupcake game and the touch areas get toggled off
		protected override void Awake()
		{
			// Input is disabled after the base Awake so the game cannot be touched before the
			// first AppearAsync finishes.
			base.Awake ();
            ToggleColliders(false);
            ToggleTouchAreas(false);
        }
			
		public override IEnumerator AppearAsync (bool animated) 
		{
			NotifySpotControllerWillAppear(animated);

            SetTouchAreaCameras();

			// Screen-size adjustments are made before any transition starts.
			SetUpScreenSizeDependentTransforms();

			// Blocks until no transition reports IsRunning.
			yield return StartCoroutine( TransitionIn() );

            // The belt is advanced only once the scene has fully transitioned in.
            ConveyerBelt.NextItem();

            NotifySpotControllerDidAppear(animated);

			// Touch areas and colliders are enabled last, after the DidAppear notification, so
			// nothing can be touched during the in-transition.
			ToggleTouchAreas(true);
			ToggleColliders(true);
            ContinueButton.Show();

        }

		public override IEnumerator DisappearAsync (bool animated) 	
		{
			// Queues are cleared and all input is shut off before WillDisappear is sent and before
			// the out-transition starts.
			ClearQueues();

            ContinueButton.Hide();

			// Every trigger is also force-released, so none remains held while the spot leaves.
			ToggleSequencerTriggers(false);
			ToggleTouchAreas(false);
			ToggleColliders(false);
			NotifySpotControllerWillDisappear(animated);

            yield return StartCoroutine(TransitionOut());

			// Trigger objects are deactivated only after the out-transition has finished.
			DeactivateAllSequencerTriggerObjects();

			// The face reaction runs with the root transform before the reaction is released.
			RobotFaceReactionManager.React_LeaveActivity(RootGameObject.transform);
			RobotFaceReactionManager.ReleaseReaction();

			NotifySpotControllerDidDisappear(animated);
		}
            
		/// <summary>
		/// All transitions are started in the same frame, then polled once per frame. With no
		/// transitions, the coroutine ends without waiting.
		/// </summary>
		IEnumerator TransitionIn()
		{
			foreach (var transition in Transitions){
				transition.TransitionIn();
			}

			while(IsTransitioning()){
                yield return null;
            }
		}

		IEnumerator TransitionOut()
		{
			foreach (var transition in Transitions){
				transition.TransitionOut();
			}

            while(IsTransitioning()){
                yield return null;
            }
        }

		/// <summary>
		/// Returns true as long as any single transition is still running.
		/// </summary>
		bool IsTransitioning()
		{
			foreach (var transitioner in Transitions) {
                if(transitioner.IsRunning){
                    return true;
                }
            }
            return false;
		}

        void ToggleTouchAreas(bool on)
        {
			foreach (var touchArea in TouchAreas) {
                touchArea.enabled = on;
            }
        }
		void ToggleColliders(bool on)
		{
			foreach (var collider in Colliders) {
				collider.enabled = on;
			}
		}

    
		void SetUpScreenSizeDependentTransforms()
		{
			foreach (var trans in ScreenSizeConfiguredTransforms) 
			{
				trans.AdjustPosition();
			}
		}

		void ToggleSequencerTriggers(bool on)
		{
			foreach (var trig in SequencerTriggers) 
			{
				trig.IsSequencerEnabled = on;
				trig.ForceRelease();
			}
		}

		void DeactivateAllSequencerTriggerObjects()
		{
			foreach (var trig in SequencerTriggers) 
			{
				trig.gameObject.SetActive(false);
			}
		}

		// ClearQueues
		// Clears the queues of the conveyer belt and of the frost and sprinkle dispensers.
		public void ClearQueues()
		{
			ConveyerBelt.ClearQueue();
			DispenserFrost.ClearQueue();
			DispenserSprinkle.ClearQueue();
		}
	}
}
