/*
 * Whether null values are written (Include) or skipped (Ignore).
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include = 0,
        Ignore = 1,
    }
}
