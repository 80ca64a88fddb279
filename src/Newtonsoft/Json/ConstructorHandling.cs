/*
 * Json.NET constructor choice: Default, or also allow non-public default constructors.
 */
namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1
    }
}
