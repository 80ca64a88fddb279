/*
 * Object creation when deserializing: Auto, Reuse the existing object, or Replace it.
 */
namespace Newtonsoft.Json
{
    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }
}
