/*
 * Flags enum; IgnoreAndPopulate is Ignore | Populate, which is value 3.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = Populate | Ignore
    }
}
