using DrumsScripts.Screen;

namespace DrumsHost
{
    /// <summary>
    /// The parts of the store, the track store and the in-house ads that the game reads and blank objects can't give.
    /// </summary>
    public static class StoreScreens
    {
        public static void Configure(ScreenManagerBehaviour manager)
        {
        }
    }
}
