/*
 * Declares an event-argument class that carries nothing beyond what EventArgs holds.
 */
using System;

namespace Newtonsoft.Json.ObservableSupport
{
    public class PropertyChangingEventArgs : EventArgs
    {
    }
}
