using System;
using UnityEngine;
using CalterelTouch;
using Touch = CalterelTouch.Touch;

namespace Robots.Robot
{
	/// <summary>
	/// A touchable target that reports user grabs and releases to the parent RobotSequencer and
	/// relays limb collisions to the touching limb and its attached part.
	/// </summary>
	public class SequencerTrigger : MonoBehaviour, ITouchAreaObserver
	{
        // Whether the trigger affects the sequence (useful for e.g. replacing triggers with trials, which should not receive sequencer control while e.g. dragged)
        [SerializeField]
        [Header("Trigger")]
        public bool IsSequencerEnabled = true;

        [SerializeField]
        public SequencerTriggerMode TriggerMode;

        // How much to affect the limb if targeting
        [SerializeField]
        [Header("Limb")]
        [Range(0, 10)]
        public float LimbTriggererStrengthScale = 1;

        // How close the limb must be to target
        [SerializeField]
        [Range(0, 2)]
        public float LimbTriggererDistanceLimitScale = 1;

        // Callback for user touch begin reaction
        public Action<SequencerTrigger> UserTouchBeginAction { get; set; }

        // Callback for user touch end reaction
        public Action<SequencerTrigger> UserTouchEndAction { get; set; }

        // Callback for robot touch begin reaction
        public Action<SequencerTrigger> RobotTouchBeginAction { get; set; }

        // Callback for robot touch end reaction
        public Action<SequencerTrigger> RobotTouchEndAction { get; set; }

        // Whether a user touch currently holds the trigger
        public bool IsGrabbed
        {
            get
            {
                // Only one user touch holds the trigger at a time; later touches are ignored until
                // it is released.
                return Touch != null;
            }
        }

        // The world position of the trigger
        public Vector2 Position
        {
            get
            {
                return Transform.position;
            }
        }

        // The position that limbs aim for when targeting this trigger
        public Vector2 LimbTargetPosition
        {
            get
            {
                return CalculateLimbTargetPosition();
            }
        }

        // The user touch responder
        public TouchArea TouchArea
        {
            get
            {
                m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
                return m_TouchArea;
            }
        }

        // The Unity transform
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        // Private //

        // Sequencer instance
        private RobotSequencer m_Sequencer;

        // User touch responder
        private TouchArea m_TouchArea;

        // Transform instance
        private Transform m_Transform;
        
        // Methods //

        // Callback for user touch begin reaction
        protected virtual void OnUserTouchBegin()
        {
            if (UserTouchBeginAction != null)
                UserTouchBeginAction(this);
        }

        // Callback for user touch end reaction
        protected virtual void OnUserTouchEnd()
        {
            if (UserTouchEndAction != null)
                UserTouchEndAction(this);
        }

        // Callback for Prong collision
        protected virtual void OnLimbEnter(RoboLimb limb)
        {
            OnRobotTouchBegin(limb);
        }

        // Callback for Prong collision end
        protected virtual void OnLimbExit(RoboLimb limb)
        {
            OnRobotTouchEnd(limb);
        }

        // Callback for Prong collision
        protected virtual void OnRobotTouchBegin(RoboLimb limb)
        {
            if (RobotTouchBeginAction != null)
                RobotTouchBeginAction(this);
            // Assumes the limb has an attached part; the collision handlers only call this for
            // attached parts.
            limb.Prong.AttachedPart.OnEnterTrigger(this);
        }

        // Callback for Prong collision end
        protected virtual void OnRobotTouchEnd(RoboLimb limb)
        {
            if (RobotTouchEndAction != null)
                RobotTouchEndAction(this);
            limb.Prong.AttachedPart.OnExitTrigger(this);
        }

        /// <summary>
        /// Overridable so subclasses can move where limbs aim without moving the trigger itself.
        /// </summary>
        protected virtual Vector2 CalculateLimbTargetPosition()
        {
            return Position;
        }

        // Whether the given limb is current targeting this trigger
        protected bool IsLimbTarget(RoboLimb limb)
        {
            return Sequencer.FindLimbWithTriggerTarget(this) == limb;
        }

        // Whether the given limb circle is grabbed directly
        protected bool LimbIsGrabbed(RoboLimb limb)
        {
            return limb.Dragger.IsActive;
        }

        // Public Accessors //

        // The robot-controlling sequencer
        protected RobotSequencer Sequencer
        {
            get
            {
                m_Sequencer = m_Sequencer ?? GetComponentInParent<RobotSequencer>();
                return m_Sequencer;
            }
        }

        // The accessor for the touch area
        protected Touch Touch { get; set; }

        // Triggers //

        // Prong collision
        void OnTriggerEnter2D(Collider2D collider)
        {
            Part part = collider.GetComponentInParent<Part>();
            if (part && part.IsAttached)
            {
                // Only attached parts count, because the limb is reached through the part's prong.
                RoboLimb limb = part.AttachedProng.Limb;
                OnLimbEnter(limb);
                limb.Triggerer.OnEnterTrigger(this);
            }
        }

        // Prong collision end
        void OnTriggerExit2D(Collider2D collider)
        {
            Part part = collider.GetComponentInParent<Part>();
            if (part && part.IsAttached)
            {
                RoboLimb limb = part.AttachedProng.Limb;
                OnLimbExit(part.AttachedProng.Limb);
                limb.Triggerer.OnExitTrigger(this);
            }
        }

        // User touch implementations //

        // Called when the trigger's touch area receives a notification that a touch was pressed in the touch area
        public void OnTouchDown(TouchArea touchArea, Touch touch)
        {
            Grab(touch);
        }

        // Called when the trigger's touch area receives a notification that a touch entered the touch area
        public void OnTouchEnter(TouchArea touchArea, Touch touch)
        {
            Grab(touch);
        }

        // Called when the trigger's touch area receives a notification that a touch exited the touch area
        public void OnTouchExit(TouchArea touchArea, Touch touch)
        {
        }

        // Called when the trigger's touch area receives a notification that a touch is over the touch area and was released
        public void OnTouchUp(TouchArea touchArea, Touch touch)
        {
            Release(touch);
        }

        // Called when the trigger's touch area receives a notification that a touch cancelled in the touch area
        public void OnTouchCancelled(TouchArea touchArea, Touch touch)
        {
            Release(touch);
        }

        private void Grab(Touch touch)
        {
            // A second touch while held is ignored, so one grab event is sent per hold.
            if (!IsGrabbed)
            {
                Touch = touch;
                OnUserTouchBegin();
                // In TouchDown mode the grab is sent at once; other modes send nothing until
                // release.
                if (IsSequencerEnabled && (TriggerMode == SequencerTriggerMode.TouchDown) && Sequencer)
                {
                    Sequencer.OnGrabTrigger(this);
                }
            }
        }

        private void Release(Touch touch)
        {
            // Only the touch that grabbed can release, so a different finger lifting does nothing.
            if (IsGrabbed && Touch == touch)
            {
                OnUserTouchEnd();
                if (IsSequencerEnabled && Sequencer)
                {
                    // In TouchUp and Tap modes no grab was sent on touch down, so this sends a
                    // release, a grab and a final release together.
                    if (TriggerMode == SequencerTriggerMode.TouchUp || (TriggerMode == SequencerTriggerMode.Tap && TouchIsTap(touch)))
                    {
                        // The stroke has already ended, so the events will remain equal unless we
                        // release  and then immediately grab
                        Sequencer.OnReleaseTrigger(this);
                        Sequencer.OnGrabTrigger(this);
                    }
                    // Always sent; in TouchDown mode this closes the grab sent on touch down.
                    Sequencer.OnReleaseTrigger(this);
                }
                Touch = null;
            }
        }

        // Clear the trigger and notify the parent sequencer of the release
        public void ForceRelease()
        {
            // Sends a release even when not grabbed, so the sequencer may receive a release with
            // no matching grab.
            Sequencer.OnReleaseTrigger(this);
            Touch = null;
        }

        protected virtual bool TouchIsTap(Touch touch)
        {
            return touch.IsTap;
        }
	}
}
