/*
 * Whether Json.NET ignores JSON members that have no matching property, or raises an error.
 */
namespace Newtonsoft.Json
{
    public enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1
    }
}
