/*
 * Spot starter progress: Unknown as zero, then Start and Complete.
 */
namespace Robots.Core {
    public enum SpotStarterState {
        Unknown = 0,
        Start = 1,
        Complete = 2
    }
}
