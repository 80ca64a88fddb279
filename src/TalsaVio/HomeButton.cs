using System;
using UnityEngine;
using CalterelTouch;

namespace TalsaVio
{
	/// <summary>
	/// A button that takes no touches until it is shown; a tap on its TouchArea (on its own object
	/// or a child) then runs Action.
	/// </summary>
	public class HomeButton : MonoBehaviour, ITouchAreaObserver
	{
		#region Fields

		public Action Action;

		TouchArea m_TouchArea;

		#endregion

		#region Properties

		TouchArea TouchArea
		{
			get
			{
				m_TouchArea = m_TouchArea ? m_TouchArea : GetComponentInChildren<TouchArea>(true);
				return m_TouchArea;
			}
		}

		#endregion

		#region Methods

		void Awake()
		{
			// Hidden until Show, so an early touch cannot leave the scene before it is in.
			TouchArea.enabled = false;
		}

		public void Show()
		{
			TouchArea.enabled = true;
		}

		#endregion

		#region ITouchAreaObserver

		public void OnTouchUp(TouchArea touchArea, Touch touch)
		{
			if (touch.IsTap && Action != null)
			{
				Action();
			}
		}

		public void OnTouchDown(TouchArea touchArea, Touch touch) { }
		public void OnTouchEnter(TouchArea touchArea, Touch touch) { }
		public void OnTouchExit(TouchArea touchArea, Touch touch) { }
		public void OnTouchCancelled(TouchArea touchArea, Touch touch) { }

		#endregion
	}
}
