/*
 * Pause screen with a title, a resume hook and background toggles for each quality level.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.Pause
{
    public interface PauseView : Screen.Screen
    {
        /// <summary>
        /// A bare Show() call binds to this overload, not to Screen's overload with a defaulted
        /// orientation.
        /// </summary>
        void Show();

        void Hide();

        void DisplayTitle(string title, string subtitle);

        void OnResume();

        void SetHighQualityBackgroundVisibility(bool visible);

        void SetLowQualityBackgroundVisibility(bool visible);
    }
}
