/*
 * Covariant sequence of JToken subtypes with an object-keyed indexer that returns a JToken
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq
{
    public interface IJEnumerable<out T> : IEnumerable<T>, IEnumerable where T : JToken
    {
        IJEnumerable<JToken> this[object key] { get; }
    }
}
