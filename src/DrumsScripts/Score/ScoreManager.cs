/*
 * Scores a sheet at a chosen difficulty. StartScoreMeasure begins a measure, IncrementScore takes
 * good or bad notes and returns a result for each, GetCurrentScoreCombo gives the combo level, and
 * SaveScores stores the run with a success rate. Best scores and best perfect-note percents are
 * looked up by sheet id and difficulty.
 */
using DrumsScripts.Performance;
using DrumsScripts.Sheet;

namespace DrumsScripts.Score
{
    public interface ScoreManager
    {
        int GetCurrentScore();

        int GetBestScoreForSheetId(string sheetId, SheetDifficulty sheetDifficulty);

        float GetBestPerfectNotePercentForSheetId(string sheetId, SheetDifficulty sheetDifficulty);

        void StartScoreMeasure(string sheetId, SheetDifficulty sheetDifficulty);

        ScoreIncrementResult IncrementScore(ScoreIncrement scoreIncrement);

        ComboState GetCurrentScoreCombo();

        void SaveScores(float successRate);

        float ComputeStarsForSheetAndScore(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, int score);
    }
}
