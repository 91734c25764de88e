/*
 * Paired show/hide calls for each player element, setters for the play/pause image and progress,
 * and an import highlight.
 */
namespace DrumsScripts.FreeStylePlayer
{
    public interface FreeStylePlayerView
    {
        void SetTitle(string title);
        void ShowTitle();
        void HideTitle();
        void ShowProgressText();
        void HideProgressText();
        void ShowPlayPause();
        void HidePlayPause();
        void ShowProgressSlider();
        void HideProgressSlider();
        void ShowExpandedBackground();
        void HideExpandedBackground();
        void ShowRays();
        void HideRays();
        void SetPlayPauseImage(FreeStylePlayerViewPlayPause playPause);
        void SetProgressText(string progress);
        /// <summary>
        /// Progress is set as a float here, separately from the preformatted progress string.
        /// </summary>
        void SetProgress(float progressPercent);
        void HighlightImportButton(bool highlight);
        /// <summary>
        /// Lower camel case, unlike the other members; implementers must match this exact name.
        /// </summary>
        bool isViewDisplayed();
    }
}
