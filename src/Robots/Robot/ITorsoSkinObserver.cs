/*
 * Observer notified when a TorsoSkin is grabbed, released or discarded.
 */
namespace Robots.Robot
{
    public interface ITorsoSkinObserver
    {
        void OnGrabTorsoSkin(TorsoSkin skin);
        void OnReleaseTorsoSkin(TorsoSkin skin);
        void OnDiscardTorsoSkin(TorsoSkin skin);
    }
}
