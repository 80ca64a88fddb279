/*
 * Lets a single touch grab the limb's end point and drag it around. A touch grabs when it begins,
 * or when it moves while unbound, within GrabRadius of the end point, and only if no other touch
 * holds the limb. Each update, the mover's end velocity is set toward the touch's world position.
 * On release, the restorer's rest point can be moved to where the touch let go, and the limb's
 * observer is told about each grab and release.
 */
using CalterelTouch;
using UnityEngine;
using Touch = CalterelTouch.Touch;

namespace Robots.Robot
{
    public class LimbDragger : LimbController, ISingleTouchObserver, IUnboundSingleTouchObserver
    {
        /// <summary>
        /// Passed to the dispatcher on enable as this observer's priority.
        /// </summary>
        [Header("Priority")]
        [Range(0, 100)]
        [SerializeField]
        public int TouchPriority;

        /// <summary>
        /// A world-space distance from the end point that a touch must fall inside to grab,
        /// compared squared in GrabTest.
        /// </summary>
        [Header("Grab")]
        [Range(0, 1)]
        [SerializeField]
        public float GrabRadius;

        /// <summary>
        /// The fraction of the remaining gap to the touch that becomes the end velocity each
        /// update. At 1 the end reaches the touch in one step, and at 0 it does not follow at all.
        /// </summary>
        [Header("Drag")]
        [Range(0, 1)]
        [SerializeField]
        public float DragResponse;

        /// <summary>
        /// When set, releasing the touch leaves the limb resting where it was dropped instead of at
        /// its previous rest point.
        /// </summary>
        [Header("Release")]
        [SerializeField]
        public bool IsPoseable;

        /// <summary>
        /// Filled on first use of Camera and then reused.
        /// </summary>
        private Camera m_Camera = null;

        public bool IsActive
        {
            get
            {
                // A held touch is what makes the dragger active. The restorer, sequencer and
                // triggerer check this flag to step aside while the user holds the limb.
                return Touch != null;
            }
        }

        public Touch Touch
        {
            get;
            private set;
        }

        public Camera Camera
        {
            get
            {
                m_Camera = m_Camera ?? Camera.main;
                return m_Camera;
            }
        }

        //---------------------------- LimbController Methods -------------------------------

        public override void ApplyUpdate()
        {
            // Runs first in the limb's update order, so its end velocity is what the later
            // controllers add to or damp.
            UpdateDrag();
        }

        //--------------------------------- Grab --------------------------------------------

        public bool Grab(Touch touch)
        {
            // Only one touch can hold the limb. A second grab fails while the first is still held.
            if (!IsActive)
            {
                OnGrab(touch);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Release()
        {
            // Uses the held touch and the IsPoseable setting. It does nothing when no touch is
            // held.
            Release(Touch, IsPoseable);
        }

        public void Release(Touch touch, bool updateRestPoint)
        {
            // A touch other than the held one is ignored, so a different finger lifting does not
            // drop the limb.
            if (IsActive && Touch == touch)
            {
                OnRelease(touch, updateRestPoint);
            }
        }
        
        //------------------------- ISingleTouchObserver Methods ----------------------------

        private void OnEnable()
        {
            if (isActiveAndEnabled)
            {
                // Registers with the dispatcher using the inspector priority each time the
                // component becomes active.
                TouchDispatcher.Instance.Add(this, TouchPriority, true);
            }
        }

        private void OnDisable()
        {
            // Releases before unregistering, so a disabled dragger never keeps a touch or leaves
            // the observer thinking the limb is grabbed.
            Release();
            TouchDispatcher.Instance.Remove(this);
        }

        public bool OnTouchBegan(Touch touch)
        {
            // The radius test is checked before Grab, so a touch that is out of range never takes
            // the limb.
            return GrabTest(touch) && Grab(touch);
        }

        public void OnTouchMoved(Touch touch)
        {
        }

        public void OnTouchEnded(Touch touch)
        {
            Release(touch, IsPoseable);
        }

        public void OnTouchCancelled(Touch touch)
        {
            OnTouchEnded(touch);
        }

        //---------------------- IUnboundSingleTouchObserver Methods ------------------------

        public bool OnUnboundTouchBegan(Touch touch)
        {
            return OnTouchBegan(touch);
        }

        public bool OnUnboundTouchMoved(Touch touch)
        {
            // Treating an unbound move like a new touch lets a finger that began elsewhere pick up
            // the limb once it slides within range.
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

        //-------------------------------- Private Methods ----------------------------------

        private bool GrabTest(Touch touch)
        {
            // Distances are compared squared. With GrabRadius 0.5, a touch 0.4 away gives 0.16 <
            // 0.25 and grabs, while one 0.6 away gives 0.36 and does not.
            return !IsActive && (TouchPosition(touch) - Limb.EndPoint).sqrMagnitude < (GrabRadius * GrabRadius);
        }

        private void OnGrab(Touch touch)
        {
            // Stores the touch before notifying the observer, so IsActive is already true inside
            // OnGrabLimb.
            Touch = touch;

            if (Limb.Observer != null)
            {
                Limb.Observer.OnGrabLimb(Limb);
            }
        }

        private void OnRelease(Touch touch, bool updateRestPoint)
        {
            // Clears the touch first, so the restorer sees the dragger as inactive on the same
            // update. The rest point is then taken from the released touch's final position.
            Touch = null;

            if (updateRestPoint)
            {
                Restorer.UpdateRestPoint(TouchPosition(touch));
            }

            if (Limb.Observer != null)
            {
                Limb.Observer.OnReleaseLimb(Limb);
            }
        }

        private void UpdateDrag()
        {
            if (IsActive)
            {
                // The velocity is a fraction of the gap to the touch. With DragResponse 0.5, an
                // end at (0,0) and a touch at (2,0), the velocity is (1,0).
                Mover.EndVelocity = DragResponse * (DragTarget - Limb.EndPoint);
            }
        }

        private Vector2 DragTarget
        {
            get
            {
                return TouchPosition(Touch);
            }
        }

        private Vector2 TouchPosition(Touch touch)
        {
            // Converts screen coordinates with the cached main camera, keeping only x and y.
            return Camera.ScreenToWorldPoint(touch.Position);
        }
    }
}
