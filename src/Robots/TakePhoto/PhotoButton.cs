/*
 * Turns a touch on this button's TouchArea into a photo. Pressing down asks the
 * TakePhotoSpotController on this object or a parent to take the photo, and the other touch events
 * do nothing.
 */
using UnityEngine;
using CalterelTouch;
using Touch = CalterelTouch.Touch;

namespace Robots.TakePhoto {
	public class PhotoButton : MonoBehaviour, ITouchAreaObserver {
		
		#region Properties
		
		private TouchArea m_TouchArea;
		
		private TakePhotoSpotController m_TakePhotoSpotController;
		public TakePhotoSpotController TakePhotoSpotController
		{
			get
			{
				// The lookup runs once and is then cached.
				m_TakePhotoSpotController = m_TakePhotoSpotController ?? GetComponentInParent<TakePhotoSpotController>();
				return m_TakePhotoSpotController;
			}
		}

		#endregion
		
		#region Touches and Scale
		
		public void OnTouchDown(TouchArea area, Touch touch)
		{
			// This fires on touch down, so the photo is taken on press rather than on release.
			TakePhotoSpotController.TakePhoto();
		}
		
		public void OnTouchUp(TouchArea area, Touch touch) { }
		public void OnTouchCancelled(TouchArea area, Touch touch) { }
		public void OnTouchEnded(TouchArea area, Touch touch) { }
		public void OnTouchEnter(TouchArea area, Touch touch) { }
		public void OnTouchExit(TouchArea area, Touch touch) { }
		
		#endregion
	}
}
