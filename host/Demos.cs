namespace DrumsHost
{
    /// <summary>
    /// The demo scenes under src/BRAROTIA and the TMPro example, started by --demo NAME instead of the game.
    /// </summary>
    public static class Demos
    {
        // Registers the demo scene of that name as scene 0; false when there is none.
        public static bool Register(string name)
        {
            return false;
        }
    }
}
