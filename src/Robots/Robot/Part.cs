using System;
using CalterelTouch;
using TalveLio;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// A robot part.
	/// </summary>
	public class Part : MonoBehaviour, ITouchAreaObserver, IDepthGroupElement
	{
		/// <summary>
		/// Gets the part attached prong.
		/// </summary>
		public PartProng AttachedProng { get; protected set; }

		/// <summary>
		/// Gets or sets the part's depth group.
		/// </summary>
		public DepthGroup DepthGroup { get; set; }

		/// <summary>
		/// Gets the part collider.
		/// </summary>
		public Collider2D Collider
		{
			get
			{
				// The ?? test is a plain C# null check, so a destroyed collider still counts as
				// cached and is not looked up again.
				m_Collider = m_Collider ?? GetComponentInChildren<Collider2D>();
				return m_Collider;
			}
		}

		/// <summary>
		/// Gets or sets whether the part ignores taps on the robot torso.
		/// </summary>
		public bool IgnoreTapTorso { get; set; }

		/// <summary>
		/// Gets whether the part is attached to a prong.
		/// </summary>
		public bool IsAttached { get { return AttachedProng != null; } }

		/// <summary>
		/// Gets whether the part is grabbed by a touch.
		/// </summary>
		public bool IsGrabbed { get { return Touch != null; } }

		/// <summary>
		/// Gets observer of the part. This is derived from the parent GameObject at runtime.
		/// </summary>
		public IPartObserver Observer
		{
			get
			{
				// The observer is cached on first lookup; call ClearObserver after reparenting so
				// the new parent's observer is found.
				m_Observer = m_Observer ?? GetComponentInParent(typeof(IPartObserver)) as IPartObserver;
				return m_Observer;
			}
		}

		/// <summary>
		/// Gets or sets the x-y position in world space.
		/// </summary>
		public Vector2 Position
		{
			get { return Transform.position; }
			// Only x and y change; the current z is kept so depth ordering is preserved.
			set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
		}

		/// <summary>
		/// Gets or sets the part Z-rotation.
		/// </summary>
		public float Rotation
		{
			// The wrapped angle keeps the Euler z comparable with RotationTarget when
			// ApplyRotationTarget takes their difference.
			get { return MathUtil.WrappedAngle(Transform.eulerAngles.z); }
			set { Transform.eulerAngles = value * Vector3.forward; }
		}

		/// <summary>
		/// Gets or sets the target value for part Z-rotation.
		/// </summary>
		public float RotationTarget
		{
			get { return m_RotationTarget; }
			set { m_RotationTarget = MathUtil.WrappedAngle(value); }
		}

		/// <summary>
		/// Gets the touch area.
		/// </summary>
		public TouchArea TouchArea
		{
			get
			{
				m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
				return m_TouchArea;
			}
		}

		/// <summary>
		/// Gets the component transform.
		/// </summary>
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		/// <summary>
		/// Gets the trigger contact element.
		/// </summary>
		public TriggerContact TriggerContact
		{
			get
			{
				m_TriggerContact = m_TriggerContact ?? CreateTriggerContact();
				return m_TriggerContact;
			}
		}

		/// <summary>
		/// Gets or sets the part displacement per update in world units.
		/// </summary>
		public Vector2 Velocity { get; set; }

		/// <summary>
		/// Moves the part onto the given prong, attaching it if it was not attached yet.
		/// </summary>
		/// <param name="prong">the prong holding the part.</param>
		public virtual void ApplyProng(PartProng prong)
		{
			// Read before AttachedProng is set, so that OnAttach runs only on the first ApplyProng
			// and not on every later one.
			var wasAttached = IsAttached;
			AttachedProng = prong;
			// The velocity is the jump to the prong, so a part detached later keeps the limb's
			// motion as momentum.
			Velocity = prong.Position - Position;
			Rotation = prong.Rotation;
			RotationTarget = prong.Rotation;
			// Pulls the part 0.01 units toward the camera so it draws in front of the prong.
			var depthOffset = 0.01f;
			Transform.position = prong.Transform.position + depthOffset * Vector3.back;
			if (!wasAttached)
			{
				OnAttach(prong);
			}
			// Runs on every ApplyProng while the part is held on a robot, not once per grab.
			if (IsGrabbed && AttachedRobot)
			{
				OnDragAttachedToRobot();
			}
		}

		/// <summary>
		/// Clears the cached observer so it is looked up again on next access.
		/// </summary>
		public void ClearObserver()
		{
			m_Observer = null;
		}

		/// <summary>
		/// Detaches from prong, and restores the part to a dragged state.
		/// </summary>
		public void Detach()
		{
			if (IsAttached)
			{
				// The prong is cleared before Grab so OnGrab does not hand the touch back to the
				// limb dragger; the dragger's touch passes to the part and the dragger is released
				// after.
				var prong = AttachedProng;
				AttachedProng = null;
				Grab(prong.Limb.Dragger.Touch);
				prong.Limb.Dragger.Release();
				OnDetach(prong);
			}
		}

		/// <summary>
		/// Releases the part from drag state regardless of the touch.
		/// </summary>
		public void ForceRelease()
		{
			Release(Touch);
		}

		/// <summary>
		/// Updates release, drag, gravity, velocity, rotation and discarding.
		/// </summary>
		protected virtual void Update()
		{
			// Order matters: a release is found before drag, gravity only acts on free parts,
			// position moves after velocity is set, and discard is checked on the final position.
			DetectRelease();
			UpdateDrag();
			ApplyGravity();
			ApplyVelocity();
			ApplyRotationTarget();
			DetectDiscard();
		}

		#region ITouchAreaObserver

		/// <summary>
		/// Grab with the touch that clicked down.
		/// </summary>
		/// <param name="touchArea"></param>
		/// <param name="touch"></param>
		public void OnTouchDown(TouchArea touchArea, Touch touch)
		{
			Grab(touch);
		}
		/// <summary>
		/// Grab with the touch that entered.
		/// </summary>
		/// <param name="touchArea"></param>
		/// <param name="touch"></param>
		public void OnTouchEnter(TouchArea touchArea, Touch touch)
		{
			Grab(touch);
		}
		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="touchArea"></param>
		/// <param name="touch"></param>
		public void OnTouchExit(TouchArea touchArea, Touch touch)
		{
		}
		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="touchArea"></param>
		/// <param name="touch"></param>
		public void OnTouchUp(TouchArea touchArea, Touch touch) { }
		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="touchArea"></param>
		/// <param name="touch"></param>
		public void OnTouchCancelled(TouchArea touchArea, Touch touch) { }

		#endregion

		/// <summary>
		/// Gets the robot the part is attached to, if any.
		/// </summary>
		protected RoboPuppet AttachedRobot { get; private set; }

		/// <summary>
		/// Gets the camera screen rect with an extra margin of 2 units.
		/// </summary>
		protected Rect CameraRect
		{
			get
			{
				// The rect is built once and then kept, so a camera that moves or resizes later is
				// not picked up. It stays empty until the touch area has a camera.
				if (m_CameraRect.size == Vector2.zero && TouchArea.Camera)
				{
					// With a camera spanning x from -5 to 5, the rect spans x from -7 to 7.
					var margin = 2 * Vector2.one;
					m_CameraRect = new Rect();
					m_CameraRect.min = (Vector2)TouchArea.Camera.ViewportToWorldPoint(Vector3.zero) - margin;
					m_CameraRect.max = (Vector2)TouchArea.Camera.ViewportToWorldPoint(Vector3.one) + margin;
				}
				return m_CameraRect;
			}
		}

		/// <summary>
		/// Gets the grabbing touch, or null if not dragged.
		/// </summary>
		protected Touch Touch { get; set; }

		/// <summary>
		/// Called when the part is grabbed. Inheritors should invoke this
		/// before any other customizations.
		/// </summary>
		protected virtual void OnGrab()
		{
			// An attached part passes the grab to its limb's dragger, so dragging pulls the limb
			// rather than moving the part.
			if (IsAttached)
			{
				AttachedProng.Limb.Dragger.Grab(Touch);
			}
			if (Observer != null)
			{
				Observer.OnGrabPart(this);
			}
		}

		/// <summary>
		/// Called when the part is released.
		/// </summary>
		protected virtual void OnRelease()
		{
			if (IsAttached)
			{
				AttachedProng.Limb.Dragger.Release();
			}
			if (Observer != null)
			{
				Observer.OnReleasePart(this);
			}
		}

		#region Momentum

		void Grab(Touch touch)
		{
			// The first touch wins; any later touch is ignored until the part is released.
			if (!IsGrabbed)
			{
				Touch = touch;
				OnGrab();
			}
		}

		void DetectRelease()
		{
			if (IsGrabbed && (Touch.IsCancelledOrEnded))
			{
				Release(Touch);
			}
		}

		void Release(Touch touch)
		{
			// Only the touch that grabbed the part can release it. Touch is cleared after
			// OnRelease so the override can still read it.
			if (IsGrabbed && Touch == touch)
			{
				OnRelease();
				Touch = null;
			}
		}

		#endregion

		#region OnAttach and OnDetach

		/// <summary>
		/// Called when attached to a dispenser.
		/// </summary>
		protected virtual void OnAttachToDispenser() { }
		/// <summary>
		/// Called when detached from a dispenser.
		/// </summary>
		protected virtual void OnDetachFromDispenser() { }
		/// <summary>
		/// Called when added to a robot.
		/// </summary>
		protected virtual void OnAttachToRobot() { }
		/// <summary>
		/// Called while attached to a robot and held (touched and dragged).
		/// </summary>
		protected virtual void OnDragAttachedToRobot() { }
		/// <summary>
		/// Called when removed from a robot.
		/// </summary>
		protected virtual void OnDetachFromRobot() { }

		void OnAttach(PartProng prong)
		{
			// An attached part leaves its depth group; its drawing depth then comes from the
			// prong.
			if (DepthGroup)
			{
				DepthGroup.RemoveElement(this);
			}
			AttachedRobot = GetComponentInParent<RoboPuppet>();
			// Taking the dragger's priority lets the touch go to the part ahead of the limb under
			// it.
			TouchArea.Priority = prong.Limb.Dragger.TouchPriority;
			if (Observer != null)
			{
				Observer.OnAttachPart(this, prong);
			}
			if (AttachedRobot)
			{
				OnAttachToRobot();
			}
			else
			{
				OnAttachToDispenser();
			}
		}

		void OnDetach(PartProng prong)
		{
			if (Observer != null)
			{
				Observer.OnDetachPart(this, prong);
			}
			// AttachedRobot is cleared only here; it decides which detach hook runs.
			if (AttachedRobot)
			{
				OnDetachFromRobot();
				AttachedRobot = null;
			}
			else
			{
				OnDetachFromDispenser();
			}
		}

		#endregion

		#region Drag

		void UpdateDrag()
		{
			if (IsGrabbed)
			{
				ApplyDragForce();
				if (Observer != null)
				{
					Observer.OnDragPart(this);
				}
			}
		}

		void ApplyDragForce()
		{
			// Closes 20% of the gap to the touch each frame: 1 unit away gives a step of 0.2, so
			// the part eases toward the finger.
			Velocity = DragResponse * (TouchPosition(Touch) - Position);
		}

		Vector2 TouchPosition(Touch touch)
		{
			// Takes the z returned by ScreenToWorldPoint, then the cast to Vector2 drops it.
			return TouchArea.Camera.ScreenToWorldPoint(touch.Position);
		}

		float DragResponse { get { return 0.2f; } }

		#endregion

		#region Gravity

		void ApplyGravity()
		{
			if (!IsAttached && !IsGrabbed)
			{
				Velocity += Gravity;
			}
		}

		#endregion

		#region Velocity

		void ApplyVelocity()
		{
			if (!IsAttached)
			{
				// An attached part is placed by its prong, so its velocity is only stored and not
				// applied.
				Position += Velocity;
			}
		}

		/// <summary>
		/// Added each frame, not scaled by deltaTime, so how fast a part falls depends on the frame
		/// rate.
		/// </summary>
		Vector2 Gravity { get { return 0.008f * Vector3.down; } }

		#endregion

		#region RotationTarget

		void ApplyRotationTarget()
		{
			// Moves 18% of the shortest angle toward the target each frame: from 0 to 90 the first
			// step is 16.2.
			Rotation += RotationResponse * MathUtil.WrappedAngle(RotationTarget - Rotation);
		}

		float RotationResponse { get { return 0.18f; } }

		#endregion

		#region Discard

		/// <summary>
		/// Called when a detached part has drifted offscreen.
		/// </summary>
		protected virtual void OnDiscard()
		{
			if (Observer != null)
			{
				Observer.OnDiscardPart(this);
			}
		}

		void DetectDiscard()
		{
			if (IsDiscarded)
			{
				// This fires on every frame the part stays offscreen until an observer removes or
				// repools it.
				OnDiscard();
			}
		}

		bool IsDiscarded
		{
			get
			{
				return !IsAttached && !IsGrabbed && !IsOnscreen;
			}
		}

		bool IsOnscreen
		{
			get
			{
				// Until a camera rect exists, every part counts as onscreen, so no part is
				// discarded early.
				return (CameraRect.size == Vector2.zero) ? true : CameraRect.Contains(Position);
			}
		}

		#endregion

		#region TriggerContact

		TriggerContact CreateTriggerContact()
		{
			// Made on first access, centred on the collider bounds at that moment. Accessing it
			// before the collider exists will fail.
			var result = new GameObject("TriggerContact").AddComponent<TriggerContact>();
			result.Transform.parent = Transform;
			result.Transform.position = Collider.bounds.center;
			return result;
		}

		/// <summary>
		/// Called when <see cref="TriggerContact"/> has entered a sequencer trigger.
		/// </summary>
		/// <param name="trigger">the <see cref="SequencerTrigger"/> being entered.</param>
		public virtual void OnEnterTrigger(SequencerTrigger trigger) { }

		/// <summary>
		/// Called when <see cref="TriggerContact"/> has exited a sequencer trigger.
		/// </summary>
		/// <param name="trigger">the <see cref="SequencerTrigger"/> being exited.</param>
		public virtual void OnExitTrigger(SequencerTrigger trigger) { }

		#endregion

		/// <summary>
		/// Called when the robot torso is tapped. Overriding inheritors should check
		/// <see cref="IgnoreTapTorso"/> themselves.
		/// </summary>
		public virtual void OnTapTorso() { }

		Collider2D m_Collider;
		Rect m_CameraRect;
		IPartObserver m_Observer;
		float m_RotationTarget;
		TouchArea m_TouchArea;
		Transform m_Transform;
		TriggerContact m_TriggerContact;
	}
}
