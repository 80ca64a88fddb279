/*
 * IList wrapper that exposes the collection it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedCollection : IList
    {
        object UnderlyingCollection { get; }
    }
}
