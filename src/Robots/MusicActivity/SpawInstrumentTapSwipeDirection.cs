/*
 * Swipe direction for instrument spawning: UpDown (zero) or DownUp.
 */
namespace Robots.MusicActivity {
    public enum SpawInstrumentTapSwipeDirection {
        UpDown,
        DownUp
    }
}
