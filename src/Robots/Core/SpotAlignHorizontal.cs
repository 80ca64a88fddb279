/*
 * Horizontal alignment as a sign: Left is -1, Center 0, Right 1.
 */
namespace Robots.Core {
    public enum SpotAlignHorizontal {
        Left = -1,
        Center = 0,
        Right = 1
    }
}
