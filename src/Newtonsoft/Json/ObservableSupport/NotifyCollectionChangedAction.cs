/*
 * Kinds of collection change: Add, Remove, Replace, Move and Reset.
 */
namespace Newtonsoft.Json.ObservableSupport
{
    public enum NotifyCollectionChangedAction
    {
        Add = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Reset = 4
    }
}
