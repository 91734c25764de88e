/*
 * Setters for one free-style catalogue row: text, duration, progress, preview indicator, error
 * message, shade and padding. Unlike the catalogue sheet row it has no premium, star or dimming
 * calls.
 */
namespace DrumsScripts.FreeStyleCatalogue
{
    public interface FreeStyleCatalogueRowView
    {
        void SetTitle(string title);
        void SetSubtitle(string subtitle);
        void SetPreviewIndicator(bool playing);
        void ShowErrorMessage(string title, string message);
        void SetDuration(string duration);
        void SetProgress(float progress);
        void SetRowBackgroundDarker();
        void SetRowBackgroundLighter();
        void EnableHorizontalPadding();
        void DisableHorizontalPadding();
    }
}
