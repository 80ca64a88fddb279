/*
 * Declares an event-argument class that adds no data or members to EventArgs.
 */
using System;

namespace Newtonsoft.Json.ObservableSupport
{
    public class AddingNewEventArgs : EventArgs
    {
    }
}
