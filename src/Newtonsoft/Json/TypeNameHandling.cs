/*
 * Flags enum; All is Objects | Arrays (3), and Auto is the separate bit 4, outside All.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        Auto = 4,
        All = Objects | Arrays
    }
}
