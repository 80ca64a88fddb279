/*
 * Spot starter mode: World (the zero default) or Spot.
 */
namespace Robots.Core {
    public enum SpotStarterMode {
        World = 0,
        Spot = 1
    }
}
