/*
 * Immutable record of a finished performance: the sheet and difficulty played, the score and best
 * score, the star count, the completion percentage, and whether the best score was beaten. The
 * constructor stores each value exactly as passed, without validating or deriving anything, and
 * the getters return those values. Nothing ties the beaten flag to the two scores, so whoever
 * builds the result must keep them consistent.
 */
using DrumsScripts.Sheet;

namespace DrumsScripts.Performance
{
    public class EndPerformanceResult
    {
        private readonly Sheet.Sheet _sheet;
        private readonly SheetDifficulty _sheetDifficulty;
        private readonly int _score;
        private readonly int _bestScore;
        /// <summary>
        /// Stored as a float, so fractional star counts pass through unchanged.
        /// </summary>
        private readonly float _nbStars;
        /// <summary>
        /// No range is enforced here; the scale is whatever the producer supplies.
        /// </summary>
        private readonly float _completionPercentage;
        private readonly bool _hasBeatenBestScore;

        public EndPerformanceResult(
            Sheet.Sheet sheet,
            SheetDifficulty sheetDifficulty,
            int score,
            int bestScore,
            float nbStars,
            float completionPercentage,
            bool hasBeatenBestScore)
        {
            _sheet = sheet;
            _sheetDifficulty = sheetDifficulty;
            _score = score;
            _bestScore = bestScore;
            _nbStars = nbStars;
            _completionPercentage = completionPercentage;
            _hasBeatenBestScore = hasBeatenBestScore;
        }

        public Sheet.Sheet GetSheet()
        {
            return _sheet;
        }

        public SheetDifficulty GetSheetDifficulty()
        {
            return _sheetDifficulty;
        }

        public int GetScore()
        {
            return _score;
        }

        public int GetBestScore()
        {
            return _bestScore;
        }

        public float GetNbStars()
        {
            return _nbStars;
        }

        public float GetCompletionPercentage()
        {
            return _completionPercentage;
        }

        public bool GetHasBeatenBestScore()
        {
            return _hasBeatenBestScore;
        }
    }
}
