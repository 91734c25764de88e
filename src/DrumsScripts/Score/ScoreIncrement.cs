/*
 * The two kinds of increment passed to ScoreManager.IncrementScore.
 */
namespace DrumsScripts.Score
{
    public enum ScoreIncrement
    {
        ScoreIncrementBad,
        ScoreIncrementGood,
    }
}
