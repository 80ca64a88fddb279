/*
 * Maps each scene name to the static method that builds it, so the host can create any scene by
 * name; the robot's resources and the parts catalog are registered alongside.
 */
using UnityEngine;

namespace Player
{
    /// <summary>Registers every scene the player can load.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            Robot.RegisterResources();
            Host.RegisterScene("World", World.Create);
            Host.RegisterScene("Title", Title.Create);
            Host.RegisterScene("ChooseTorsoSpot", ChooseTorsoSpot.Create);
            Host.RegisterScene("ChoosePartsSpot", ChoosePartsSpot.Create);
            Host.RegisterScene("MusicSpot", MusicSpot.Create);
            Host.RegisterScene("CupcakeSpot", CupcakeSpot.Create);
            // The lambda defers building the catalog prefab until the host invokes it for that
            // path.
            Host.RegisterResource(ChoosePartsSpot.CatalogPath, () => Host.Prefab(ChoosePartsSpot.Catalog));
            Host.RegisterScene("PowerUpSpot", PowerUpSpot.Create);
            Host.RegisterScene("TakePhotoSpot", TakePhotoSpot.Create);
            Host.RegisterScene("PinataSpot", PinataSpot.Create);
        }
    }
}
