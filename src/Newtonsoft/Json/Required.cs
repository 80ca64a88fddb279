/*
 * Property requirement levels: Default, AllowNull or Always.
 */
namespace Newtonsoft.Json
{
    public enum Required
    {
        Default = 0,
        AllowNull = 1,
        Always = 2
    }
}
