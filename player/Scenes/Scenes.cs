namespace Player
{
    /// <summary>Registers every scene the player can load.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            Robot.RegisterResources();
        }
    }
}
