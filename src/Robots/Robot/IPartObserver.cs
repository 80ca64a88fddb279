/*
 * Observer for part events: attach and detach with the PartProng involved, plus drag, grab,
 * release and discard.
 */
namespace Robots.Robot
{
    public interface IPartObserver
    {
        void OnAttachPart(Part part, PartProng prong);
        void OnDetachPart(Part part, PartProng prong);
        void OnDragPart(Part part);
        void OnGrabPart(Part part);
        void OnReleasePart(Part part);
        void OnDiscardPart(Part part);
    }
}
