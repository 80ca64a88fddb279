/*
 * Declares an event-argument class with no members of its own beyond EventArgs.
 */
using System;

namespace Newtonsoft.Json.ObservableSupport
{
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
    }
}
