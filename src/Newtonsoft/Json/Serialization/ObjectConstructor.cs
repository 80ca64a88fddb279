/*
 * Delegate that builds an object from a params array of arguments.
 */
namespace Newtonsoft.Json.Serialization
{
    public delegate object ObjectConstructor<in T>(params object[] args);
}
