namespace Player
{
    /// <summary>The Title scene, where the home button leads: empty.</summary>
    public static class Title
    {
        public static void Create()
        {
        }
    }
}
