using DrumsScripts.Screen;

namespace DrumsHost
{
    /// <summary>
    /// The parts of the rating and unlock dialogs, settings and the FPS monitor that the game reads and blank objects can't give.
    /// </summary>
    public static class DialogScreens
    {
        public static void Configure(ScreenManagerBehaviour manager)
        {
        }
    }
}
