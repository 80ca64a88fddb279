namespace CalterelTouch
{
	/// <summary>
	/// Told by a TouchArea what a touch does on it. A TouchArea serves the observers on its own
	/// GameObject, or, when it has none, those on the nearest parent that has some.
	/// </summary>
	public interface ITouchAreaObserver
	{
		/// <summary>A touch began on the area.</summary>
		void OnTouchDown(TouchArea touchArea, Touch touch);
		/// <summary>A touch slid onto the area.</summary>
		void OnTouchEnter(TouchArea touchArea, Touch touch);
		/// <summary>A touch held by the area slid off it; the area keeps it.</summary>
		void OnTouchExit(TouchArea touchArea, Touch touch);
		/// <summary>A touch held by the area ended over it.</summary>
		void OnTouchUp(TouchArea touchArea, Touch touch);
		/// <summary>A touch held by the area ended off it, was cancelled, or the area was disabled.</summary>
		void OnTouchCancelled(TouchArea touchArea, Touch touch);
	}
}
