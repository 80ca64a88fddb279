/*
 * Drives a loose torso skin that can be grabbed by touch, flung, dropped under gravity, discarded
 * off-screen, or attached to a robot's torso. While unattached it runs its own per-frame motion: a
 * drag pull toward the touch, gravity, then position integration, then an off-screen check. Grab,
 * release and discard events are forwarded to an observer found among the parent objects.
 * Attaching reparents the skin onto the robot and copies the torso's mesh; grabbing an attached
 * skin detaches it again.
 */
using System;
using CalterelTouch;
using TalveLio;
using UnityEngine;
using Touch = CalterelTouch.Touch;

namespace Robots.Robot
{
    public class TorsoSkin : MonoBehaviour, ITouchAreaObserver, IDepthGroupElement
    {
        public DepthGroup DepthGroup { get; set; }
        public Camera Camera { get { return TouchArea.Camera; } }
        public Rect CameraRect
        {
            get
            {
                // The rect is computed once, on the first access that finds a camera, with a
                // 2-unit margin on every side; until then its size stays zero.
                if (m_CameraRect.size == Vector2.zero && TouchArea.Camera)
                {
                    var margin = 2f * Vector2.one;
                    m_CameraRect = new Rect();
                    m_CameraRect.min = (Vector2)TouchArea.Camera.ViewportToWorldPoint(Vector3.zero) - margin;
                    m_CameraRect.max = (Vector2)TouchArea.Camera.ViewportToWorldPoint(Vector3.one) + margin;
                }
                return m_CameraRect;
            }
        }
        public RoboPuppet AttachedRobot { get; private set; }
        public bool IsAttached { get { return AttachedRobot != null; } }
        public bool IsGrabbed { get { return Touch != null; } }
        public bool IsGravityEnabled { get; set; }
        public ITorsoSkinObserver Observer
        {
            // ClearObserver empties this cache, so the next access searches the parents again.
            get { return m_Observer = m_Observer ?? GetComponentInParent(typeof(ITorsoSkinObserver)) as ITorsoSkinObserver; }
        }
        public TorsoSkinMaterialSet MaterialSet { get; private set; }
        public Vector2 Position
        {
            get { return Transform.position; }
            // Only x and y are replaced; the existing z depth of the skin is kept.
            set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
        }
        public TorsoSkinPattern Pattern
        {
            get { return m_Pattern = m_Pattern ?? GetComponentInChildren<TorsoSkinPattern>(); }
        }
        public TorsoSkinShape Shape
        {
            get { return m_Shape = m_Shape ?? GetComponentInChildren<TorsoSkinShape>(); }
        }
        public Touch Touch { get; private set; }
        public TouchArea TouchArea
        {
            get { return m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>(); }
        }
        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }
        public Vector2 Velocity { get; set; }

        public void ApplyMaterialSet(TorsoSkinMaterialSet value)
        {
            // A null material set is ignored, so the skin keeps its current materials and
            // MaterialSet.
            if (value)
            {
                Pattern.Renderer.sharedMaterial = value.PatternMaterial;
                Shape.Renderer.sharedMaterial = value.ShapeMaterial;
                MaterialSet = value;
            }
        }

        public void AttachTo(RoboPuppet robot)
        {
            AttachedRobot = robot;
            AttachedRobot.Jolter.ApplyJoltAt(Position, true);
            if (DepthGroup)
            {
                // The skin leaves its depth group because it will now be layered as a child of the
                // torso.
                DepthGroup.RemoveElement(this);
            }
            Transform.parent = robot.Torso.Transform;
            // The small offset along negative z separates the skin's depth from the torso it
            // covers.
            Transform.localPosition = 0.02f * Vector3.back;
            Transform.localRotation = Quaternion.identity;
            Transform.localScale = Vector3.one;
            // The skin takes the torso's mesh and offset, then the pattern is moved so its bounds
            // centre matches the new shape's centre.
            Shape.MeshFilter.sharedMesh = robot.Torso.Shape.MeshFilter.sharedMesh;
            Shape.Transform.localPosition = robot.Torso.Shape.Transform.localPosition;
            Pattern.Position += (Vector2)(Shape.Bounds.center - Pattern.Bounds.center);
            Velocity = Vector2.zero;
            // One higher than the torso dragger's priority so touches on the attached skin reach
            // the skin rather than the torso.
            TouchArea.Priority = robot.Torso.Dragger.TouchPriority + 1;
        }

        public void Detach()
        {
            // Detach does nothing on an unattached skin; it restores rotation and the scale saved
            // in Start but leaves the parent and mesh as they are.
            if (IsAttached)
            {
                AttachedRobot.Jolter.ApplyJoltAt(Position, true);
                AttachedRobot = null;
                Transform.localRotation = Quaternion.identity;
                Transform.localScale = InitialLocalScale;
            }
        }

        public void ClearObserver()
        {
            m_Observer = null;
        }

        public void ForceRelease()
        {
            Release(Touch);
        }

        public void ResetShapeMesh()
        {
            Shape.MeshFilter.sharedMesh = Shape.InitialMesh;
            Shape.Position = Position;
            Pattern.Position = Position;
        }

        Vector3 InitialLocalScale { get; set; }

        void Start()
        {
            InitialLocalScale = Transform.localScale;
        }

        void Update()
        {
            // An attached skin does none of its own motion; it follows the torso it is parented
            // to.
            if (!IsAttached)
            {
                ApplyDragForce();
                ApplyGravity();
                ApplyVelocity();
                DetectDiscard();
            }
        }

        #region Touch interactions

        public void OnTouchCancelled(TouchArea touchArea, Touch touch)
        {
            Release(touch);
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch)
        {
            Grab(touch);
        }

        /// <summary>
        /// Entering with a moving touch also grabs, so dragging onto a skin picks it up without a
        /// fresh press.
        /// </summary>
        public void OnTouchEnter(TouchArea touchArea, Touch touch)
        {
            Grab(touch);
        }

        public void OnTouchExit(TouchArea touchArea, Touch touch) { }

        public void OnTouchUp(TouchArea touchArea, Touch touch)
        {
            Release(touch);
        }

        void Grab(Touch touch)
        {
            // A second touch is ignored while one already holds the skin; grabbing an attached
            // skin also pulls it off its robot through Detach.
            if (!IsGrabbed)
            {
                OnGrab(touch);
                Detach();
            }
        }

        void OnGrab(Touch touch)
        {
            IsGravityEnabled = false;
            Touch = touch;
            if (Observer != null)
            {
                Observer.OnGrabTorsoSkin(this);
            }
        }

        void Release(Touch touch)
        {
            // Only the touch that grabbed the skin can release it; other touches ending are
            // ignored.
            if (IsGrabbed && Touch == touch)
            {
                OnRelease(touch);
            }
        }

        void OnRelease(Touch touch)
        {
            // The observer is notified while Touch is still set, so it still sees the skin as
            // grabbed.
            if (Observer != null)
            {
                Observer.OnReleaseTorsoSkin(this);
            }
            IsGravityEnabled = true;
            Touch = null;
        }

        void ApplyDragForce()
        {
            if (IsGrabbed)
            {
                // Velocity is replaced rather than added: a gap of 5 world units gives a velocity
                // of 1 per frame, closing a fifth of the distance each frame.
                Velocity = DragResponse * (TouchPosition(Touch) - Position);
            }
        }

        #endregion

        #region Physics

        void ApplyGravity()
        {
            if (!IsGrabbed && IsGravityEnabled)
            {
                // Gravity is added per frame, not scaled by frame time, so the fall speed depends
                // on frame rate.
                Velocity += Gravity;
            }
        }

        void ApplyVelocity()
        {
            Position += Velocity;
        }

        #endregion

        #region Discard

        void DetectDiscard()
        {
            // The observer is told on every frame the skin stays unattached, ungrabbed and outside
            // the camera rect, until something changes one of those states.
            if (IsDiscarded)
            {
                OnDiscard();
            }
        }

        void OnDiscard()
        {
            if (Observer != null)
            {
                Observer.OnDiscardTorsoSkin(this);
            }
        }

        bool IsDiscarded { get { return !IsAttached && !IsGrabbed && !IsOnscreen; } }

        /// <summary>
        /// A zero-size rect, meaning no camera has been found yet, counts as on-screen so the skin
        /// is not discarded prematurely.
        /// </summary>
        bool IsOnscreen { get { return CameraRect.size == Vector2.zero || CameraRect.Contains(Position); } }
        #endregion

        float DragResponse { get { return 0.2f; } }

        Vector2 Gravity { get { return 0.008f * Vector2.down; } }

        Vector2 TouchPosition(Touch touch)
        {
            return Camera.ScreenToWorldPoint(touch.Position);
        }

        #region Members

        Rect m_CameraRect;
        ITorsoSkinObserver m_Observer;
        TorsoSkinPattern m_Pattern;
        TorsoSkinShape m_Shape;
        TouchArea m_TouchArea;
        Transform m_Transform;

        #endregion
    }
}
