using DrumsScripts.Screen;

namespace DrumsHost
{
    /// <summary>
    /// The parts of free style, drum selection and the free-style catalogue that the game reads and blank objects can't give.
    /// </summary>
    public static class FreeStyleScreens
    {
        public static void Configure(ScreenManagerBehaviour manager)
        {
        }
    }
}
