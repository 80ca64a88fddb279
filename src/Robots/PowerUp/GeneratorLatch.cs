/*
 * Touch-triggered latch that shows ActiveView and keeps its TouchArea on while active. A touch
 * that starts on it or slides onto it presses it. A press hides the view, turns the TouchArea off
 * with it and plays a click from a child AudioSet, and an inactive latch ignores presses.
 */
using UnityEngine;
using JalteTra;
using CalterelTouch;
using CalterelEasing;

namespace Robots.PowerUp
{
	public class GeneratorLatch : MonoBehaviour, ITouchAreaObserver
	{

		#region Properties (2) 

		/// <summary>
		/// IsActive reads the view's own active flag, so view and TouchArea stay in step only when
		/// both are switched through this setter.
		/// </summary>
		public bool IsActive {
			get {
				return ActiveView.activeSelf;
			}
			set {
				ActiveView.SetActive(value);
				TouchArea.enabled = value;
			}
		}

		public TouchArea TouchArea {
			get {
				m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
				return m_TouchArea;
			}
		}

		AudioSet AudioSet {
			get {
				m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
				return m_AudioSet;
			}
		}

		#endregion Properties 


		#region Fields (3) 

		[SerializeField]
		public GameObject ActiveView;
		TouchArea m_TouchArea;
		AudioSet m_AudioSet;

		#endregion Fields 

		public GeneratorLatch() : base() { }

		#region Methods (6) 
		void OnPress()
		{
			if (IsActive) {
				IsActive = false;
				AudioSet.Play("Button Click");
			}
		}

		public void OnTouchCancelled(TouchArea touchArea, CalterelTouch.Touch touch)
		{
			
		}
		
		public void OnTouchDown(TouchArea touchArea, CalterelTouch.Touch touch)
		{
			OnPress();
		}

		public void OnTouchEnter(TouchArea touchArea, CalterelTouch.Touch touch)
		{
			OnPress();
		}

		public void OnTouchExit(TouchArea touchArea, CalterelTouch.Touch touch)
		{
			
		}

		public void OnTouchUp(TouchArea touchArea, CalterelTouch.Touch touch)
		{
			
		}

		#endregion Methods 
	}
}
