/*
 * Immutable result of one ScoreManagerImpl.IncrementScore call: the combo state after the hit,
 * whether that hit changed it, and the points it added, which is 0 for a bad hit.
 */
namespace DrumsScripts.Score
{
    public class ScoreIncrementResult
    {
        private readonly ComboState _currentComboState;
        /// <summary>
        /// True both when the combo rises and when a bad hit drops it back to X1.
        /// </summary>
        private readonly bool _hasComboChanged;
        private readonly int _currentScoreIncrement;

        public ScoreIncrementResult(ComboState currentComboState, bool hasComboChanged, int currentScoreIncrement)
        {
            _currentComboState = currentComboState;
            _hasComboChanged = hasComboChanged;
            _currentScoreIncrement = currentScoreIncrement;
        }

        public ComboState GetCurrentCombo()
        {
            return _currentComboState;
        }

        public bool HasComboChanged()
        {
            return _hasComboChanged;
        }

        public int GetCurrentScoreIncrement()
        {
            return _currentScoreIncrement;
        }
    }
}
