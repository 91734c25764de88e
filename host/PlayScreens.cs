using DrumsScripts.Screen;

namespace DrumsHost
{
    /// <summary>
    /// The parts of the in-game screen, difficulty selection, result and pause that the game reads and blank objects can't give.
    /// </summary>
    public static class PlayScreens
    {
        public static void Configure(ScreenManagerBehaviour manager)
        {
        }
    }
}
