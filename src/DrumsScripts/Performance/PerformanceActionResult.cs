using System;

namespace DrumsScripts.Performance
{
    /// <summary>
    /// Immutable outcome of one player action during a performance: the action, the running score
    /// after it, the points it added, and the combo state with a flag for whether the combo
    /// changed. The constructor only checks that the increment is not larger than the running
    /// score. A default-constructed struct skips the constructor and holds zeros and default enum
    /// values.
    /// </summary>
    public struct PerformanceActionResult
    {
        private readonly PerformanceAction _performanceAction;

        private readonly int _currentScore;
        private readonly int _currentScoreIncrement;

        private readonly PerformanceCombo _performanceCombo;
        private readonly bool _hasComboChanged;

        public PerformanceActionResult(
            PerformanceAction performanceAction,
            int currentScore,
            int currentScoreIncrement,
            PerformanceCombo performanceCombo,
            bool hasComboChanged)
        {
            // For example, a score of 100 with an increment of 150 throws, while 100 with 100 is
            // accepted. Negative values are not checked.
            if (currentScoreIncrement > currentScore)
            {
                throw new ArgumentException("currentScoreIncrement > currentScore. currentScoreIncrement: " + currentScoreIncrement + ", currentScore: " + currentScore);
            }

            _performanceAction = performanceAction;
            _currentScore = currentScore;
            _currentScoreIncrement = currentScoreIncrement;
            _performanceCombo = performanceCombo;
            _hasComboChanged = hasComboChanged;
        }

        public PerformanceAction GetPerformanceAction()
        {
            return _performanceAction;
        }

        public int GetCurrentScore()
        {
            return _currentScore;
        }

        public int GetCurrentScoreIncrement()
        {
            return _currentScoreIncrement;
        }

        public PerformanceCombo GetPerformanceCombo()
        {
            return _performanceCombo;
        }

        /// <summary>
        /// Lets consumers react only to combo transitions without comparing against an earlier
        /// result.
        /// </summary>
        public bool GetHasComboChanged()
        {
            return _hasComboChanged;
        }
    }
}
