namespace TalveLio
{
    /// <summary>
    /// A component handed out and taken back by an <see cref="IComponentPool"/>.
    /// </summary>
    public interface IComponentPoolElement
    {
        void OnDepool(IComponentPool pool);
        void OnRepool(IComponentPool pool);
    }
}
