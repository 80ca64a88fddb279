/*
 * Screen edges numbered from zero: Left, Right, Up, Down.
 */
namespace Robots.MusicActivity {
    public enum ScreenEdge {
        Left,
        Right,
        Up,
        Down
    }
}
