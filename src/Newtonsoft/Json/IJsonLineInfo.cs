/*
 * Exposes a reader's line number and position, which are meaningful only when HasLineInfo is true.
 */
namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        int LineNumber { get; }
        int LinePosition { get; }

        bool HasLineInfo();
    }
}
