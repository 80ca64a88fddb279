/*
 * Runs the pinata activity's appear and disappear sequences and keeps the activity non-interactive
 * while transitions play. Awake turns colliders and touch areas off. AppearAsync positions
 * screen-edge items, starts the default transitions, waits until none is running, then enables
 * input and shows the continue button. DisappearAsync hides the button, pops balloons, disables
 * and releases the sequencer triggers and shuts off input before running the transitions out, then
 * plays the leave reaction. Child components are looked up lazily and cached, except colliders,
 * which are queried on every use.
 */
using System.Collections;
using Robots.Cupcake;
using CalterelTouch;
using Robots.MusicActivity;
using Robots.Core;
using UnityEngine;

namespace Robots.Pinata
{
    public class PinataSpotController : Robots.Core.SpotController
    {

#region         References
        [System.NonSerialized]
        private Robots.Cupcake.TransitionInOut[] m_Transitions;
        Robots.Cupcake.TransitionInOut[] Transitions
        {
            get { return m_Transitions
                            ?? (m_Transitions = GetComponentsInChildren<Robots.Cupcake.TransitionInOut>()); }
        }

        /// <summary>
        /// Cached on first use from active children only, so touch areas inactive at that moment
        /// are left out of every later toggle.
        /// </summary>
        [System.NonSerialized]
        private CalterelTouch.TouchArea[] m_TouchAreas;
        CalterelTouch.TouchArea[] TouchAreas
        {
            get { return m_TouchAreas
                            ?? (m_TouchAreas = GetComponentsInChildren<CalterelTouch.TouchArea>()); }
        }
        /// <summary>
        /// Not cached: each use searches the pinata root's children, inactive ones included.
        /// </summary>
        Collider2D[] Colliders
        {
            get { return RootGameObject.GetComponentsInChildren<Collider2D>(true); }
        }

        [System.NonSerialized]
        GameObject m_RootGameObject;
        /// <summary>
        /// The root is the object carrying the Find_PinataGameRootObject component among this
        /// object's children; the lookup throws if none is found.
        /// </summary>
        GameObject RootGameObject
        {
            get
            {
                return m_RootGameObject ?? (m_RootGameObject =
                    GetComponentInChildren<Find_PinataGameRootObject>().gameObject);
            }
        }


        [System.NonSerialized]
        PositionScreenEdgeAdjuster[] m_ScreenSizeConfiguredTransforms;
        PositionScreenEdgeAdjuster[] ScreenSizeConfiguredTransforms
        {
            get
            {
                return m_ScreenSizeConfiguredTransforms ?? (m_ScreenSizeConfiguredTransforms =
                    GetComponentsInChildren<PositionScreenEdgeAdjuster>());
            }
        }


        /// <summary>
        /// Includes inactive children, so hidden triggers are still disabled when the spot leaves.
        /// </summary>
        [System.NonSerialized]
        Robots.Robot.SequencerTrigger[] m_SequencerTriggers;
        Robots.Robot.SequencerTrigger[] SequencerTriggers
        {
                get { return m_SequencerTriggers
                        ?? (m_SequencerTriggers = GetComponentsInChildren<Robots.Robot.SequencerTrigger>(true)); }
        }


        [System.NonSerialized]
        BalloonManager m_BalloonManager;
        BalloonManager BalloonManager
        {
            get { return m_BalloonManager
                ?? (m_BalloonManager = GetComponent<BalloonManager>()); }
        }


        [System.NonSerialized]
        RobotFaceReactionManager m_RobotFaceReactionManager;
        public RobotFaceReactionManager RobotFaceReactionManager
        {
            get { return m_RobotFaceReactionManager
                        ?? (m_RobotFaceReactionManager = GetComponentInParent<RobotFaceReactionManager>()); } 
        }

#endregion references


        /// <summary>
        /// Input starts off so nothing can be touched or hit before AppearAsync finishes its
        /// transition.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ToggleColliders(false);
            ToggleTouchAreas(false);
        }

        public override IEnumerator AppearAsync ( bool animated )
        {
            NotifySpotControllerWillAppear(animated);
            
            // Cameras and screen-edge positions are set before the transition starts, so items are
            // in place before anything animates in.
            SetTouchAreaCameras();
            
            SetUpScreenSizeDependentTransforms();

            yield return StartCoroutine(TransitionIn());
    
            NotifySpotControllerDidAppear(animated);

            // Input is enabled only after DidAppear has been sent and every transition has
            // stopped.
            ToggleTouchAreas(true);
            ToggleColliders(true);

            ContinueButton.Show();
        }


        public override IEnumerator DisappearAsync ( bool animated )
        {
            // Input and triggers are shut off before WillDisappear and the outro, so no touch or
            // hit lands while the spot animates away.
            ContinueButton.Hide();

            BalloonManager.PopAllBalloons();
            ToggleSequencerTriggers(false);
            
            ToggleColliders(false);
            ToggleTouchAreas(false);
            NotifySpotControllerWillDisappear(animated);

            yield return StartCoroutine(TransitionOut());

            RobotFaceReactionManager.React_LeaveActivity(RootGameObject.transform);
            RobotFaceReactionManager.ReleaseReaction();

            NotifySpotControllerDidDisappear(animated);
        }


        /// <summary>
        /// Starts only transitions marked DefaultTransitionIn but waits on all of them, so one
        /// still running also delays the appear.
        /// </summary>
        IEnumerator TransitionIn()
        {
            foreach (var t in Transitions)
            {
                if (t.DefaultTransitionIn)
                {
                    t.TransitionIn();
                }
            }
            
            while (IsTransitioning())
            {
                yield return null;
            }
        }


        /// <summary>
        /// Unlike TransitionIn, starts every transition regardless of its DefaultTransitionIn flag.
        /// </summary>
        IEnumerator TransitionOut()
        {
            foreach (var t in Transitions)
            {
                t.TransitionOut();
            }

            while (IsTransitioning())
            {
                yield return null;
            }
        }


        /// <summary>
        /// An empty transition list reads as not transitioning, so the wait loops end at once.
        /// </summary>
        bool IsTransitioning()
        {
            foreach (var t in Transitions)
            {
                if (t.IsRunning)
                {
                    return true;
                }
            }
            
            return false;
        }


        void ToggleTouchAreas ( bool on )
        {
            foreach (var t in TouchAreas)
            {
                t.enabled = on;
            }
        }
        
        void ToggleColliders(bool on)
        {
            foreach (var c in Colliders)
            {
                c.enabled = on;
            }
        }

        void SetUpScreenSizeDependentTransforms ()
        {
            foreach (var t in ScreenSizeConfiguredTransforms)
            {
                t.AdjustPosition();
            }
        }


        /// <summary>
        /// ForceRelease follows the flag change so a trigger held at that moment lets go right
        /// away.
        /// </summary>
        void ToggleSequencerTriggers(bool on)
        {
            foreach(var trigger in SequencerTriggers)
            {
                trigger.IsSequencerEnabled = on;
                trigger.ForceRelease();
            }
        }
    }
}
