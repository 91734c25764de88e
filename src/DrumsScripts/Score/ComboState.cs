/*
 * Five score combo levels, parallel to PerformanceCombo and to ScoreConst's five bonuses.
 */
namespace DrumsScripts.Score
{
    public enum ComboState
    {
        ScoreComboX1,
        ScoreComboX2,
        ScoreComboX3,
        ScoreComboX4,
        ScoreComboX5,
    }
}
