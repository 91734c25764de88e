/*
 * A screen with three difficulty columns (easy, medium and hard), each with its own colour, stars,
 * high-score and perfect-note-percentage setters. Medium and hard can be shown or hidden as
 * locked, easy can be highlighted, and two background qualities are toggled separately.
 */
using DrumsScripts.Screen;
using static DrumsScripts.Screen.ScreenBehaviour;
using UnityEngine;

namespace DrumsScripts.DifficultySelection
{
    public interface DifficultySelectionView : Screen.Screen
    {
        void Hide();
        void ApplyEasyColor(Color easyColor);
        void ApplyMediumColor(Color mediumColor);
        void ApplyHardColor(Color hardColor);
        void DisplaySheetTitle(string sheetTitle);
        void DisplaySheetStyle(string sheetStyleText);
        void DisplayStarsEasy(float stars);
        void DisplayStarsMedium(float stars);
        void DisplayStarsHard(float stars);
        /// <summary>
        /// High scores and percentages arrive as preformatted strings, so all number formatting
        /// happens in the caller.
        /// </summary>
        void DisplayHighScoreEasy(string highScoreEasy);
        void DisplayHighScoreMedium(string highScoreMedium);
        void DisplayHighScoreHard(string highScoreHard);
        void DisplayPerfectNotePercentEasy(string textPerfectNotePercent);
        void DisplayPerfectNotePercentMedium(string textPerfectNotePercent);
        void DisplayPerfectNotePercentHard(string textPerfectNotePercent);
        void ShowMediumLocked();
        void HideMediumLocked();
        void ShowHardLocked();
        void HideHardLocked();
        void HighlightEasyMode(bool shouldHighlight);
        /// <summary>
        /// The two background visibilities are independent setters, and nothing here stops both
        /// being on or both off.
        /// </summary>
        void SetHighQualityBackgroundVisibility(bool visible);
        void SetLowQualityBackgroundVisibility(bool visible);
        Visibility GetScreenVisibility();
    }
}
