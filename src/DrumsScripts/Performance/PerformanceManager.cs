/*
 * Runs one play-through of a sheet. A load call fixes the sheet, difficulty, reset time,
 * note-validation duration and game mode. Transport calls then play, pause, freeze, stop or
 * restart it, while events announce each stage and its progress. Player input arrives as a timed
 * drum hit, a hit on nothing, or a missed note, and each is answered with a result. The combo is
 * reported as PerformanceCombo, separate from ScoreManager's ComboState.
 */
using System;
using DrumsScripts.Sheet;
using DrumsScripts.Training;
using JetBrains.Annotations;

namespace DrumsScripts.Performance
{
    public interface PerformanceManager
    {
        event Action<Sheet.Sheet, SheetDifficulty> OnSheetLoaded;
        event Action<Sheet.Sheet, SheetDifficulty, GameMode> OnSheetRestarted;
        event Action<Sheet.Sheet, SheetDifficulty> OnSheetPlayed;
        event Action<Sheet.Sheet> OnSheetPaused;
        event Action<EndPerformanceResult> OnSheetEnded;

        event Action<double, double> OnPerformanceAdvance;

        void LoadPerformance(
            Sheet.Sheet sheet,
            SheetDifficulty sheetDifficulty,
            float resetTime,
            float durationNoteValidation,
            GameMode gameMode
        );

        /// <summary>
        /// Annotated as possibly null, so check the result before use.
        /// </summary>
        [CanBeNull]
        Sheet.Sheet GetCurrentLoadedSheet();

        void Play();

        bool IsPlaying();

        bool IsLoaded();

        void Pause();

        void Stop();

        void Freeze();

        void Restart();

        PerformanceCombo GetCurrentCombo();

        PerformanceActionResult OnDrumClicked(float time);

        PerformanceActionResult OnDrumMissClicked();

        PerformanceActionResult OnNoteMissed();

        GameMode GetCurrentGameMode();
    }
}
