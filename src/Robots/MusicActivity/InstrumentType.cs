/*
 * Instrument variant: Normal (the zero default) or Silly.
 */
namespace Robots.MusicActivity {
    public enum InstrumentType {
        Normal,
        Silly
    }
}
