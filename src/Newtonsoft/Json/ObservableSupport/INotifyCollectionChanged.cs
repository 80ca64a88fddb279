/*
 * Interface raising CollectionChanged through NotifyCollectionChangedEventHandler.
 */
namespace Newtonsoft.Json.ObservableSupport
{
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
