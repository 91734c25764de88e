/*
 * Exposes boolean configuration flags; only god-mode activation has a setter here.
 */
namespace DrumsScripts.ApplicationPackage
{
    public interface ApplicationConfigManager
    {
        bool IsGodModButtonToDisplay();
        bool IsGodModActivated();
        void SetGodModActivated(bool activated);
        bool IsOnBoardingForced();
        bool IsFpsCounterToDisplay();
        bool IsIphoneWithNotchForced();
    }
}
