/*
 * Limb slots: Neck as zero, then arms and legs, left before right.
 */
namespace Robots.Robot
{
    public enum LimbType
    {
        Neck = 0,
        ArmLeft = 1,
        ArmRight = 2,
        LegLeft = 3,
        LegRight = 4
    }
}
