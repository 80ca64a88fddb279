/*
 * Spot kinds: Unknown as zero, then eight spots from ChooseTorsoSpot through PinataSpot.
 */
namespace Robots.Core
{
    public enum SpotType
    {
        Unknown = 0,
        ChooseTorsoSpot = 1,
        ChoosePartsSpot = 2,
        PowerUpSpot = 3,
        ChooseActivitySpot = 4,
        TakePhotoSpot = 5,
        CupcakeSpot = 6,
        MusicSpot = 7,
        PinataSpot = 8 
    }
}
