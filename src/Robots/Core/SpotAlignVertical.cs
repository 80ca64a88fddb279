/*
 * Vertical alignment as a sign: Bottom is -1, Center 0, Top 1.
 */
namespace Robots.Core {
    public enum SpotAlignVertical {
        Bottom = -1,
        Center = 0,
        Top = 1
    }
}
