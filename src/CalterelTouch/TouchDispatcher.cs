using System.Collections.Generic;
using UnityEngine;

namespace CalterelTouch
{
	/// <summary>
	/// Turns the engine's pointer into Touches and hands them to the registered observers.
	///
	/// When a touch begins, the observers are asked in order through OnTouchBegan; one that returns
	/// true takes (holds) the touch and, when it was added with swallowsTouches, no one after it is
	/// asked. Holders then get the touch's moves, its end or its cancel. Every step of a touch that
	/// nobody holds (including its beginning, after nobody took it) is offered in the same order to
	/// the observers that are IUnboundSingleTouchObservers; the first that returns true binds it and
	/// holds it from then on.
	///
	/// Order: higher priority first. At equal priority, TouchAreas before other observers; among
	/// TouchAreas the one nearest the camera (lowest world z) first; then the most recently added
	/// first.
	/// </summary>
	[DefaultExecutionOrder(-1000)]
	public class TouchDispatcher : MonoBehaviour
	{
		#region Types

		enum Phases
		{
			Began, Moved, Ended, Cancelled
		}

		class Entry
		{
			public ISingleTouchObserver Observer;
			public int Priority;
			public bool SwallowsTouches;
			public int Order;
		}

		#endregion

		#region Fields

		static TouchDispatcher s_Instance;

		readonly List<Entry> m_Entries = new List<Entry>();
		readonly List<ISingleTouchObserver> m_Holders = new List<ISingleTouchObserver>();
		Touch m_Touch;
		int m_NextOrder;

		#endregion

		#region Properties

		/// <summary>
		/// The dispatcher, made (and kept across scene loads) when none exists.
		/// </summary>
		public static TouchDispatcher Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType<TouchDispatcher>();
				}
				if (s_Instance == null)
				{
					GameObject go = new GameObject("TouchDispatcher");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<TouchDispatcher>();
				}
				return s_Instance;
			}
		}

		#endregion

		#region Observers

		/// <summary>
		/// Adds the observer at the given priority; adding it again changes its priority.
		/// With swallowsTouches, a touch it takes is not offered to the observers after it.
		/// </summary>
		public void Add(ISingleTouchObserver observer, int priority, bool swallowsTouches)
		{
			Entry entry = Find(observer);
			if (entry == null)
			{
				entry = new Entry();
				entry.Observer = observer;
				entry.Order = m_NextOrder++;
				m_Entries.Add(entry);
			}
			entry.Priority = priority;
			entry.SwallowsTouches = swallowsTouches;
		}

		/// <summary>
		/// Removes the observer; a touch it held is no longer sent to it.
		/// </summary>
		public void Remove(ISingleTouchObserver observer)
		{
			Entry entry = Find(observer);
			if (entry != null)
			{
				m_Entries.Remove(entry);
			}
			m_Holders.Remove(observer);
		}

		Entry Find(ISingleTouchObserver observer)
		{
			foreach (Entry entry in m_Entries)
			{
				if (entry.Observer == observer)
				{
					return entry;
				}
			}
			return null;
		}

		List<Entry> OrderedEntries()
		{
			List<Entry> entries = new List<Entry>(m_Entries);
			entries.Sort(Compare);
			return entries;
		}

		static int Compare(Entry a, Entry b)
		{
			if (a.Priority != b.Priority)
			{
				return b.Priority.CompareTo(a.Priority);
			}
			TouchArea areaA = a.Observer as TouchArea;
			TouchArea areaB = b.Observer as TouchArea;
			if ((areaA != null) != (areaB != null))
			{
				return areaA != null ? -1 : 1;
			}
			if (areaA != null)
			{
				float zA = areaA.transform.position.z;
				float zB = areaB.transform.position.z;
				if (zA != zB)
				{
					return zA.CompareTo(zB);
				}
			}
			return b.Order.CompareTo(a.Order);
		}

		#endregion

		#region Pointer

		void Update()
		{
			Vector2 position = Input.mousePosition;
			if (m_Touch != null)
			{
				// Released, or released and pressed again within the frame.
				if (!Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
				{
					End(position);
				}
				else
				{
					Move(position);
				}
			}
			if (Input.GetMouseButtonDown(0))
			{
				Begin(position);
				// Pressed and released within the frame.
				if (!Input.GetMouseButton(0))
				{
					End(position);
				}
			}
		}

		void OnDisable()
		{
			if (m_Touch != null)
			{
				Cancel();
			}
		}

		#endregion

		#region Dispatch

		void Begin(Vector2 position)
		{
			Touch touch = new Touch(position);
			m_Touch = touch;
			m_Holders.Clear();
			foreach (Entry entry in OrderedEntries())
			{
				if (!m_Entries.Contains(entry))
				{
					continue;
				}
				if (entry.Observer.OnTouchBegan(touch))
				{
					if (m_Entries.Contains(entry) && m_Touch == touch)
					{
						m_Holders.Add(entry.Observer);
					}
					if (entry.SwallowsTouches)
					{
						break;
					}
				}
			}
			if (m_Touch == touch && m_Holders.Count == 0)
			{
				OfferUnbound(touch, Phases.Began);
			}
		}

		void Move(Vector2 position)
		{
			Touch touch = m_Touch;
			if (!touch.Update(position))
			{
				return;
			}
			if (m_Holders.Count == 0)
			{
				OfferUnbound(touch, Phases.Moved);
				return;
			}
			foreach (ISingleTouchObserver observer in m_Holders.ToArray())
			{
				if (m_Holders.Contains(observer))
				{
					observer.OnTouchMoved(touch);
				}
			}
		}

		void End(Vector2 position)
		{
			Touch touch = m_Touch;
			ISingleTouchObserver[] holders = m_Holders.ToArray();
			m_Touch = null;
			m_Holders.Clear();
			touch.End(position);
			if (holders.Length == 0)
			{
				OfferUnbound(touch, Phases.Ended);
			}
			foreach (ISingleTouchObserver observer in holders)
			{
				observer.OnTouchEnded(touch);
			}
		}

		void Cancel()
		{
			Touch touch = m_Touch;
			ISingleTouchObserver[] holders = m_Holders.ToArray();
			m_Touch = null;
			m_Holders.Clear();
			touch.Cancel();
			if (holders.Length == 0)
			{
				OfferUnbound(touch, Phases.Cancelled);
			}
			foreach (ISingleTouchObserver observer in holders)
			{
				observer.OnTouchCancelled(touch);
			}
		}

		/// <summary>
		/// Offers a touch nobody holds to the unbound observers; the first to accept binds it.
		/// </summary>
		void OfferUnbound(Touch touch, Phases phase)
		{
			foreach (Entry entry in OrderedEntries())
			{
				IUnboundSingleTouchObserver observer = entry.Observer as IUnboundSingleTouchObserver;
				if (observer == null || !m_Entries.Contains(entry))
				{
					continue;
				}
				bool bound;
				switch (phase)
				{
					case Phases.Began: bound = observer.OnUnboundTouchBegan(touch); break;
					case Phases.Moved: bound = observer.OnUnboundTouchMoved(touch); break;
					case Phases.Ended: bound = observer.OnUnboundTouchEnded(touch); break;
					default: bound = observer.OnUnboundTouchCancelled(touch); break;
				}
				if (bound)
				{
					if (m_Touch == touch && m_Entries.Contains(entry))
					{
						m_Holders.Add(entry.Observer);
					}
					return;
				}
			}
		}

		#endregion
	}
}
