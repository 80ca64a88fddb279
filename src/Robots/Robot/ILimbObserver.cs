/*
 * Observer notified when a RoboLimb is grabbed or released.
 */
namespace Robots.Robot
{
    public interface ILimbObserver
    {
        void OnGrabLimb(RoboLimb limb);
        void OnReleaseLimb(RoboLimb limb);
    }
}
