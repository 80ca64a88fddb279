namespace CalterelTouch
{
	/// <summary>
	/// Registered with the TouchDispatcher. Returning true from OnTouchBegan takes the touch: its
	/// later moves, end or cancel are then sent to this observer.
	/// </summary>
	public interface ISingleTouchObserver
	{
		bool OnTouchBegan(Touch touch);
		void OnTouchMoved(Touch touch);
		void OnTouchEnded(Touch touch);
		void OnTouchCancelled(Touch touch);
	}
}
