/*
 * IList wrapper that exposes the list it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedList : IList
    {
        object UnderlyingList { get; }
    }
}
