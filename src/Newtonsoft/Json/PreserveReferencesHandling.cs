/*
 * Flags enum; All combines Objects and Arrays as value 3.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = Objects | Arrays
    }
}
