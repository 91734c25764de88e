/*
 * Settings screen for graphics quality: each quality button can be enabled or disabled, a
 * background toggles for each level, and the screen's visibility can be read.
 */
using Screen = DrumsScripts.Screen.Screen;
using ScreenBehaviour = DrumsScripts.Screen.ScreenBehaviour;

namespace DrumsScripts.Settings
{
    public interface SettingsView : Screen.Screen
    {
        void EnableLowQualityButton();

        void DisableLowQualityButton();

        void EnableHighQualityButton();

        void DisableHighQualityButton();

        void SetHighQualityBackgroundVisibility(bool visible);

        void SetLowQualityBackgroundVisibility(bool visible);

        ScreenBehaviour.Visibility GetScreenVisibility();
    }
}
