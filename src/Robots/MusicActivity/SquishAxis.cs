/*
 * Squish axis, x or y; the member names are lower-case.
 */
namespace Robots.MusicActivity {
    public enum SquishAxis {
        x,
        y
    }
}
