/*
 * Instrument states, from zero: Available, MovingIn, MovingOut and PlayingSound.
 */
namespace Robots.MusicActivity {
    public enum InstrumentState {
        Available,
        MovingIn,
        MovingOut,
		PlayingSound,
	}
}
