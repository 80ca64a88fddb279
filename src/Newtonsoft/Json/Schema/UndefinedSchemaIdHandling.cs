/*
 * Schema id fallback: None, the type name, or the assembly-qualified name.
 */
namespace Newtonsoft.Json.Schema
{
    public enum UndefinedSchemaIdHandling
    {
        None = 0,
        UseTypeName = 1,
        UseAssemblyQualifiedName = 2,
    }
}
