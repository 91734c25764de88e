/*
 * Decides difficulty locks from stored best scores. Easy is always open, and Medium and Hard open
 * together once the best Easy scores across the given sheets earn at least one whole star in
 * total.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Score;

namespace DrumsScripts.Sheet
{
    public class SheetDifficultyUnlockStrategyImpl : SheetDifficultyUnlockStrategy
    {
        private readonly ScoreManager _scoreManager;

        public SheetDifficultyUnlockStrategyImpl(ScoreManager scoreManager)
        {
            Precondition.CheckNotNull(scoreManager);
            
            _scoreManager = scoreManager;
        }

        public bool IsSheetDifficultyLocked(SheetDifficulty sheetDifficulty, List<Sheet> sheets)
        {
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return false;
                case SheetDifficulty.Medium:
                case SheetDifficulty.Hard:
                    int numberStarsEasy = ComputeNumberStars(sheets, SheetDifficulty.Easy);
                    return numberStarsEasy == 0;
                default:
                    throw new ArgumentOutOfRangeException("sheetDifficulty", sheetDifficulty, null);
            }
        }

        /// <summary>
        /// Each sheet's star value is truncated before it is added, so partial stars never combine:
        /// two sheets with 0.9 and 0.8 stars count as 0, which keeps Medium and Hard locked. An
        /// empty list also gives 0.
        /// </summary>
        private int ComputeNumberStars(List<Sheet> sheets, SheetDifficulty sheetDifficulty)
        {
            int numberStars = 0;
            foreach (Sheet sheet in sheets)
            {
                int bestScore = _scoreManager.GetBestScoreForSheetId(sheet.GetId(), sheetDifficulty);
                float numberOfStars = _scoreManager.ComputeStarsForSheetAndScore(sheet, sheetDifficulty, bestScore);
                numberStars += (int) numberOfStars;
            }

            return numberStars;
        }
    }
}
