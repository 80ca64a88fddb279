/*
 * Reference loop handling: Error (the zero default), Ignore or Serialize.
 */
namespace Newtonsoft.Json
{
    public enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2
    }
}
