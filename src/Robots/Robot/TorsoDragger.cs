using UnityEngine;
using CalterelTouch;
using TalveLio;
using CalterelEasing;
using System;
using Touch = CalterelTouch.Touch;

namespace Robots.Robot
{
    /// <summary>
    /// Lets a touch on the torso shape drag it through the mover and treats a tap on release as a
    /// jolt.
    /// </summary>
    public class TorsoDragger : TorsoController, ISingleTouchObserver, IUnboundSingleTouchObserver
	{
        // The touch priority

        [SerializeField]
        [Range(0, 100)]
        [Header("Priority")]
        public int TouchPriority = 0;

        // Drag Fields //

        // How much the drag target matters, as opposed to the torso's restorer
        [SerializeField]
        [Header("Drag")]
        [Range(0, 1)]
        public float StrengthScale;

        // The distance from the origin at which the drag target has reached its full potential
        [SerializeField]
        [Range(0, 5)]
        public float DistanceLimit;

        // The camera
        private Camera m_Camera;

        // Self Properties //

        // Whether the body is currently dragged
        public bool IsActive
        {
            get
            {
                return Touch != null;
            }
        }
        
        // Public Properties //

        // The touch receiver
        public Touch Touch { get; private set; }

        // Public Accessors //

        // The drag camera
        public Camera Camera
        {
            get
            {
                m_Camera = m_Camera ?? Camera.main;
                return m_Camera;
            }
        }

        // Public Methods //
        
        // Called by the robot on update
        public override void ApplyUpdate()
        {
            UpdateDrag();
        }

        // The point at which the body was initially dragged
        private Vector2 GrabPoint
        {
            get
            {
                return Torso.Transform.TransformPoint(LocalGrabPoint);
            }
            set
            {
                LocalGrabPoint = Torso.Transform.InverseTransformPoint(value);
            }
        }
        
        // The grab point in local space
        private Vector2 LocalGrabPoint { get; set; }

        // Torso Drag //

        private void OnEnable()
        {
            if (isActiveAndEnabled)
            {
                // Registered with TouchPriority; changing the field at run time has no effect
                // until the component is re-enabled.
                TouchDispatcher.Instance.Add((ISingleTouchObserver)this, TouchPriority, true);
            }
        }

        private void OnDisable()
        {
            TouchDispatcher.Instance.Remove((ISingleTouchObserver)this);
        }

        // Begin a torso drag
        public bool OnTouchBegan(Touch touch)
        {
            // Only touches inside the torso bounds are taken; anything else is left for other
            // observers.
            return GrabTest(touch) && Grab(touch);
        }

        public void OnTouchMoved(Touch touch)
        {
        }

        public void OnTouchEnded(Touch touch)
        {
            Release(touch);
        }

        public void OnTouchCancelled(Touch touch)
        {
            OnTouchEnded(touch);
        }
        
        // Begin a torso drag
        public bool OnUnboundTouchBegan(Touch touch)
        {
            return OnTouchBegan(touch);
        }
        
        public bool OnUnboundTouchMoved(Touch touch)
        {
            // A touch that slides onto the torso while moving can start a drag, the same as a
            // fresh press.
            return OnTouchBegan(touch);
        }

        public bool OnUnboundTouchEnded(Touch touch)
        {
            return false;
        }

        public bool OnUnboundTouchCancelled(Touch touch)
        {
            return false;
        }

        // Whether a touch should grab the torso
        private bool GrabTest(Touch touch)
        {
            return Torso.Shape.Bounds.Contains(TouchPosition(touch));
        }

        // Begin a torso drag
        private bool Grab(Touch touch)
        {
            if (IsActive == false)
            {
                OnGrab(touch);
                return true;
            }
            // Reports handled even when already dragging, so a second touch on the torso is
            // consumed but ignored.
            return true;
        }

        // Start a torso drag
        private void OnGrab(Touch touch)
        {
            Touch = touch;
            GrabPoint = TouchPosition(touch);
        }

        // Finish a torso drag
        private void Release(Touch touch)
        {
            if (IsActive && Touch == touch)
            {
                OnRelease(touch);
            }
        }

        // Finish a torso drag
        private void OnRelease(Touch touch)
        {
            Touch = null;
            // A tap still ends the drag first, so it both releases and jolts.
            if (touch.IsTap)
            {
                OnTap(TouchPosition(touch));
            }
        }

        // React to a tap on the torso
        private void OnTap(Vector2 point)
        {
            Robot.Jolter.ApplyJoltAt(point, true);
            NotifyPartsOnTap();
        }

        // Notify parts that the torso was tapped
        private void NotifyPartsOnTap()
        {
            foreach (RoboLimb limb in Robot.Limbs)
            {
                if (limb.Prong.AttachedPart)
                {
                    if (limb.Prong.AttachedPart.IgnoreTapTorso == false)
                    {
                        // Parts can opt out of tap reactions with IgnoreTapTorso.
                        limb.Prong.AttachedPart.OnTapTorso();
                    }
                }
            }
        }

        // Update the torso position by dragging
        private void UpdateDrag()
        {
            if (IsActive)
            {
                Vector2 dragTarget = ClampedDragTarget(GrabPoint, TouchPosition(Touch), DistanceLimit);
                // Drag strength is a share of the restorer's strength, so the two forces stay in
                // proportion.
                Mover.Pull(GrabPoint, dragTarget, StrengthScale * Restorer.Strength);
            }
        }
        
        // The drag target is sometimes further from the origin than the body's anchor can physically follow,
        // so we only let it be as far as the anchor could reach
        private Vector2 ClampedDragTarget(Vector2 origin, Vector2 target, float clampDistance)
        {
            // With DistanceLimit 0 this divides by zero; the clamp keeps the ratio within 0 to 1
            // otherwise.
            float normalizedDistance = Mathf.Clamp01(Vector2.Distance(origin, target) / clampDistance);
            // Sine ease-out makes the target approach the limit gently; a touch half the limit
            // away gives about 0.71 of the limit.
            Vector2 offset = (target - origin).normalized * Sine.EaseOut(0, clampDistance, normalizedDistance);
            return origin + offset;
        }

        // The world position of the given touch
        private Vector2 TouchPosition(Touch touch)
        {
            // Uses Camera.main, found once and cached.
            return Camera.ScreenToWorldPoint(touch.Position);
        }
    }
}
