/*
 * Setters for one sheet row in a catalogue list: text, stars, progress, badges, play-button look
 * and background shade, with paired enable/disable calls for padding and dimming.
 */
using UnityEngine;

namespace DrumsScripts.Catalogue
{
    public interface CatalogueRowSheetView
    {
        void SetTitle(string title);
        void SetSubtitle(string subtitle);
        void SetPremiumVisibility(bool visible);
        void SetPlayButtonColor(Color color);
        void SetPlayButtonText(string text);
        /// <summary>
        /// Stars arrive as a float. Removing them takes the separate HideStars call, since no value
        /// passed here hides them.
        /// </summary>
        void DisplayStars(float stars);
        void SetPreviewIndicator(bool playing);
        void SetProgress(float progress);
        void HighlightPlayButton(bool shouldHighlight);
        void SetStarsSprite(Sprite starsSprite);
        void HideStars();
        void ShowErrorMessage(string title, string message);
        void SetNewBadgeVisibility(bool visible);
        /// <summary>
        /// Darker and lighter are separate argument-free calls, so each row must receive one of
        /// them explicitly.
        /// </summary>
        void SetRowBackgroundDarker();
        void SetRowBackgroundLighter();
        void EnableHorizontalPadding();
        void DisableHorizontalPadding();
        void EnableDimForeground();
        void DisableDimForeground();
    }
}
