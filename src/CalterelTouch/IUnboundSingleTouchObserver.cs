namespace CalterelTouch
{
	/// <summary>
	/// A registered ISingleTouchObserver that also implements this is offered every step of a touch
	/// that no observer holds. Returning true binds the touch to it, as if it had taken the touch
	/// in OnTouchBegan.
	/// </summary>
	public interface IUnboundSingleTouchObserver
	{
		bool OnUnboundTouchBegan(Touch touch);
		bool OnUnboundTouchMoved(Touch touch);
		bool OnUnboundTouchEnded(Touch touch);
		bool OnUnboundTouchCancelled(Touch touch);
	}
}
