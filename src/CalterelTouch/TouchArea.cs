using UnityEngine;

namespace CalterelTouch
{
	/// <summary>
	/// A box that takes touches. While enabled on an active object it is registered with the
	/// TouchDispatcher at its Priority, takes a touch that begins inside its Bounds (or, when no one
	/// holds the touch, one that slides into them) and tells its ITouchAreaObservers: the ones on its
	/// own GameObject, or, when it has none, those on the nearest parent that has some.
	/// </summary>
	public class TouchArea : MonoBehaviour, ISingleTouchObserver, IUnboundSingleTouchObserver
	{
		#region Types

		enum Events
		{
			Down, Enter, Exit, Up, Cancelled
		}

		#endregion

		#region Fields

		[SerializeField] Camera m_Camera;
		[SerializeField] int m_Priority;
		[SerializeField] Bounds m_Bounds = new Bounds(Vector3.zero, Vector3.one);

		Transform m_Transform;
		bool m_IsRegistered;
		Touch m_Touch;
		bool m_IsTouchInside;

		#endregion

		#region Properties

		/// <summary>
		/// The camera the touches are seen through. While none is set, the root camera of the
		/// area's transform (CameraUtils.FindRootCamera) is used for hit tests.
		/// </summary>
		public Camera Camera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}

		/// <summary>
		/// The place on the dispatcher's scale: higher is asked first.
		/// </summary>
		public int Priority
		{
			get { return m_Priority; }
			set
			{
				m_Priority = value;
				if (m_IsRegistered)
				{
					TouchDispatcher.Instance.Add(this, m_Priority, true);
				}
			}
		}

		/// <summary>
		/// The hit box in the area's local space; only x and y are tested.
		/// </summary>
		public Bounds Bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		Transform Transform
		{
			get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
		}

		#endregion

		#region Messages

		void OnEnable()
		{
			m_IsRegistered = true;
			TouchDispatcher.Instance.Add(this, m_Priority, true);
		}

		void OnDisable()
		{
			m_IsRegistered = false;
			TouchDispatcher.Instance.Remove(this);
			if (m_Touch != null)
			{
				Touch touch = m_Touch;
				m_Touch = null;
				Notify(Events.Cancelled, touch);
			}
		}

		#endregion

		#region ISingleTouchObserver

		bool ISingleTouchObserver.OnTouchBegan(Touch touch)
		{
			return Take(touch, Events.Down);
		}

		void ISingleTouchObserver.OnTouchMoved(Touch touch)
		{
			bool inside = Contains(touch);
			if (inside != m_IsTouchInside)
			{
				m_IsTouchInside = inside;
				Notify(inside ? Events.Enter : Events.Exit, touch);
			}
		}

		void ISingleTouchObserver.OnTouchEnded(Touch touch)
		{
			m_Touch = null;
			Notify(Contains(touch) ? Events.Up : Events.Cancelled, touch);
		}

		void ISingleTouchObserver.OnTouchCancelled(Touch touch)
		{
			m_Touch = null;
			Notify(Events.Cancelled, touch);
		}

		#endregion

		#region IUnboundSingleTouchObserver

		// A touch that began here was already taken in OnTouchBegan; a free touch is taken only
		// when it slides in.
		bool IUnboundSingleTouchObserver.OnUnboundTouchBegan(Touch touch)
		{
			return false;
		}

		bool IUnboundSingleTouchObserver.OnUnboundTouchMoved(Touch touch)
		{
			return Take(touch, Events.Enter);
		}

		bool IUnboundSingleTouchObserver.OnUnboundTouchEnded(Touch touch)
		{
			return false;
		}

		bool IUnboundSingleTouchObserver.OnUnboundTouchCancelled(Touch touch)
		{
			return false;
		}

		#endregion

		#region Touches

		bool Take(Touch touch, Events firstEvent)
		{
			if (!Contains(touch))
			{
				return false;
			}
			m_Touch = touch;
			m_IsTouchInside = true;
			Notify(firstEvent, touch);
			return true;
		}

		bool Contains(Touch touch)
		{
			Camera camera = m_Camera ? m_Camera : CameraUtils.FindRootCamera(Transform);
			if (!camera)
			{
				return false;
			}
			Vector3 point = Transform.InverseTransformPoint(camera.ScreenToWorldPoint(touch.Position));
			Vector3 min = m_Bounds.min;
			Vector3 max = m_Bounds.max;
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
		}

		void Notify(Events e, Touch touch)
		{
			foreach (ITouchAreaObserver observer in Observers())
			{
				switch (e)
				{
					case Events.Down: observer.OnTouchDown(this, touch); break;
					case Events.Enter: observer.OnTouchEnter(this, touch); break;
					case Events.Exit: observer.OnTouchExit(this, touch); break;
					case Events.Up: observer.OnTouchUp(this, touch); break;
					default: observer.OnTouchCancelled(this, touch); break;
				}
			}
		}

		ITouchAreaObserver[] Observers()
		{
			for (Transform t = Transform; t != null; t = t.parent)
			{
				ITouchAreaObserver[] observers = t.GetComponents<ITouchAreaObserver>();
				if (observers.Length > 0)
				{
					return observers;
				}
			}
			return new ITouchAreaObserver[0];
		}

		#endregion
	}
}
