/*
 * Scoring numbers: points per note, a bonus for each combo tier and the star thresholds.
 */
namespace DrumsScripts.Score
{
    public struct ScoreConst
    {
        public const int NumberOfStepToIncreaseCombo = 5;

        public const int ScoreForGoodNote = 10;
        public const int ScoreForBadNote = 0;

        /// <summary>
        /// The bonus grows by 10 per tier, from 0 at X1 to 40 at X5.
        /// </summary>
        public const int BonusScoreForComboX1 = 0;
        public const int BonusScoreForComboX2 = 10;
        public const int BonusScoreForComboX3 = 20;
        public const int BonusScoreForComboX4 = 30;
        public const int BonusScoreForComboX5 = 40;

        // Score condition to get the star level
        public const float FirstStarMilestone = 0.30f;
        /// <summary>
        /// The thresholds are 0.30 apart; a rate of 0.65 clears the first two but not 0.90.
        /// </summary>
        public const float SecondStarMilestone = 0.60f;
        public const float ThirdStarMilestone = 0.90f;
    }
}
