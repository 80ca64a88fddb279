namespace TalveLio
{
    /// <summary>
    /// A pool that takes its elements back; elements get it in OnDepool so they can return
    /// themselves.
    /// </summary>
    public interface IComponentPool
    {
        void Repool(IComponentPoolElement element);
    }
}
