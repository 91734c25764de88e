/*
 * Tracks the score and combo of one play of a sheet, and keeps the best score and perfect-note
 * percentage per sheet and difficulty. The constructor loads the stored bests from the
 * ScoreRepository into its own dictionaries. StartScoreMeasure must run before IncrementScore,
 * which updates the combo and then adds points for each hit. SaveScores compares the run with the
 * stored best and writes both dictionaries back when the run wins. ComputeMaxScoreForSheet replays
 * a perfect run under the same combo rules, and ComputeStarsForSheetAndScore rates a score against
 * that maximum.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Sheet;
using TMPro;
using UnityEngine;

namespace DrumsScripts.Score
{
    public class ScoreManagerImpl : ScoreManager
    {
        private const string SuffixEasyBestScoreKey = "";
        /// <summary>
        /// Medium and hard keys append these suffixes directly to the sheet id with no separator,
        /// so sheet "song1" on Hard becomes "song1hard".
        /// </summary>
        private const string SuffixMediumBestScoreKey = "medium";
        private const string SuffixHardBestScoreKey = "hard";

        private readonly ScoreRepository _scoreRepository;

        /// <summary>
        /// Copies of what the repository returned, keyed as ComputeBestScoreKey builds them;
        /// SaveScores mutates them and writes them back whole.
        /// </summary>
        private readonly Dictionary<string, int> _bestScores;
        private readonly Dictionary<string, float> _bestPerfectNotesPercents;

        /// <summary>
        /// Good hits counted since the combo last changed; it reaches 4 before the next good hit
        /// raises the combo.
        /// </summary>
        private int _currentStepsOfCurrentCombo;

        /// <summary>
        /// Stays null until StartScoreMeasure runs; while it is null, IncrementScore throws and
        /// SaveScores does nothing.
        /// </summary>
        private string _currentSheetId;
        private SheetDifficulty _currentSheetDifficulty;
        private int _currentScore;
        private ComboState _currentComboState;

        public ScoreManagerImpl(ScoreRepository scoreRepository)
        {
            Precondition.CheckNotNull(scoreRepository);
            _scoreRepository = scoreRepository;
            _bestScores = new Dictionary<string, int>(scoreRepository.ReadBestScores());
            _bestPerfectNotesPercents = new Dictionary<string, float>(scoreRepository.ReadPerfectNotesPercents());
        }

        public int GetCurrentScore()
        {
            return _currentScore;
        }

        public int GetBestScoreForSheetId(string sheetId, SheetDifficulty sheetDifficulty)
        {
            return GetBestScore(sheetId, sheetDifficulty);
        }

        public float GetBestPerfectNotePercentForSheetId(string sheetId, SheetDifficulty sheetDifficulty)
        {
            var bestScoreKey = ComputeBestScoreKey(sheetId, sheetDifficulty);
            // A sheet and difficulty that were never saved report 0.
            return !_bestPerfectNotesPercents.ContainsKey(bestScoreKey) ? 0.0f : _bestPerfectNotesPercents[bestScoreKey];
        }

        /// <summary>
        /// Resets the run to zero points at combo X1. Calling it again starts a new run and
        /// discards the previous run's unsaved score.
        /// </summary>
        public void StartScoreMeasure(string sheetId, SheetDifficulty sheetDifficulty)
        {
            _currentSheetId = sheetId;
            _currentSheetDifficulty = sheetDifficulty;
            _currentScore = 0;
            _currentComboState = ComboState.ScoreComboX1;
            _currentStepsOfCurrentCombo = 0;
        }

        /// <summary>
        /// The combo is updated before the points are computed, so the hit that raises the combo
        /// already earns the new bonus. Starting at X1, the first four good hits raise the step
        /// count to 4, the fifth moves to X2 and resets the count, the tenth moves to X3, and so on
        /// up to X5.
        /// </summary>
        public ScoreIncrementResult IncrementScore(ScoreIncrement scoreIncrement)
        {
            if (_currentSheetId == null)
            {
                throw new Exception("Call StartScoreMeasure first");
            }
            bool hasComboChanged = false;

            // A bad hit resets the step count even at X1, but it reports a combo change only if
            // the combo was above X1.
            if (ShouldResetCombo(scoreIncrement))
            {
                if (_currentComboState != ComboState.ScoreComboX1)
                {
                    _currentComboState = ComboState.ScoreComboX1;
                    hasComboChanged = true;
                }

                _currentStepsOfCurrentCombo = 0;
            }
            else if (ShouldIncreaseCombo(scoreIncrement, _currentStepsOfCurrentCombo, _currentComboState))
            {
                // Reached only on a good hit with 4 counted steps below X5; that X5 check in
                // ShouldIncreaseCombo keeps IncreaseScoreCombo from throwing.
                _currentComboState = IncreaseScoreCombo(_currentComboState);
                _currentStepsOfCurrentCombo = 0;
                hasComboChanged = true;
            }
            else if (ShouldIncreaseCurrentComboSteps(scoreIncrement))
            {
                // At X5 the combo cannot rise, so good hits just keep incrementing the count.
                _currentStepsOfCurrentCombo++;
            }

            Score scoreValue = ComputeScoreValue(scoreIncrement, _currentComboState, _currentScore);

            _currentScore = scoreValue.GetScore();
            return new ScoreIncrementResult(_currentComboState, hasComboChanged, scoreValue.GetScoreIncrement());
        }

        public ComboState GetCurrentScoreCombo()
        {
            return _currentComboState;
        }

        /// <summary>
        /// Saves only when a run was started. With an existing best, a score equal to or above it
        /// replaces the best and also replaces the stored percentage with successRate, so a tie can
        /// change the percentage. With no best yet, only a positive score is stored. When anything
        /// changed, both whole dictionaries are written; otherwise the repository is not called.
        /// </summary>
        public void SaveScores(float successRate)
        {
            bool saveScore = false;
            if (_currentSheetId != null)
            {
                string bestScoreKey = ComputeBestScoreKey(_currentSheetId, _currentSheetDifficulty);
                if (_bestScores.ContainsKey(bestScoreKey))
                {
                    if (_bestScores[bestScoreKey] <= _currentScore)
                    {
                        _bestScores[bestScoreKey] = _currentScore;
                        _bestPerfectNotesPercents[bestScoreKey] = successRate;
                        saveScore = true;
                    }
                }
                else
                {
                    if (_currentScore > 0)
                    {
                        _bestScores[bestScoreKey] = _currentScore;
                        _bestPerfectNotesPercents[bestScoreKey] = successRate;
                        saveScore = true;
                    }
                }
            }

            if (!saveScore)
            {
                return;
            }

            _scoreRepository.WriteBestScores(_bestScores);
            _scoreRepository.WritePerfectNotesPercents(_bestPerfectNotesPercents);
        }

        /// <summary>
        /// Rounds score divided by the sheet's maximum to two decimals, then maps that rate onto 0
        /// to 3 stars in three bands. Up to FirstStarMilestone the result grows linearly to exactly
        /// 1.0. Up to SecondStarMilestone it is 1 plus the excess over the first milestone divided
        /// by FirstStarMilestone. Beyond that it is 2 plus the progress from SecondStarMilestone
        /// toward ThirdStarMilestone, capped at 3 by Math.Min.
        /// </summary>
        public float ComputeStarsForSheetAndScore(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, int score)
        {
            int maxScore = ComputeMaxScoreForSheet(sheet, sheetDifficulty);
            float successRate = (float) Math.Round((float) score / maxScore, 2);

            if (successRate <= ScoreConst.FirstStarMilestone)
            {
                return successRate / ScoreConst.FirstStarMilestone;
            }

            if (successRate <= ScoreConst.SecondStarMilestone)
            {
                return 1.0f + (successRate - ScoreConst.FirstStarMilestone) / ScoreConst.FirstStarMilestone;
            }

            return 2.0f + Math.Min(1.0f, (successRate - ScoreConst.SecondStarMilestone) / (ScoreConst.ThirdStarMilestone - ScoreConst.SecondStarMilestone));
        }

        private int GetBestScore(string sheetId, SheetDifficulty sheetDifficulty)
        {
            string bestScoreKey = ComputeBestScoreKey(sheetId, sheetDifficulty);
            return !_bestScores.ContainsKey(bestScoreKey) ? 0 : _bestScores[bestScoreKey];
        }

        private static bool ShouldResetCombo(ScoreIncrement currentScoreIncrement)
        {
            return currentScoreIncrement == ScoreIncrement.ScoreIncrementBad;
        }

        /// <summary>
        /// A good hit promotes the combo only with at least 4 counted good hits and a combo below
        /// X5. A bad hit never promotes, and any other ScoreIncrement value throws.
        /// </summary>
        private static bool ShouldIncreaseCombo(ScoreIncrement currentScoreIncrement, int nbPerfectForTheCurrentCombo, ComboState currentComboState)
        {
            switch (currentScoreIncrement)
            {
                case ScoreIncrement.ScoreIncrementBad:
                    return false;
                case ScoreIncrement.ScoreIncrementGood:
                    return currentComboState != ComboState.ScoreComboX5 && nbPerfectForTheCurrentCombo >= 4;
                default:
                    throw new ArgumentOutOfRangeException(nameof(currentScoreIncrement), currentScoreIncrement, null);
            }
        }

        private static bool ShouldIncreaseCurrentComboSteps(ScoreIncrement scoreIncrement)
        {
            return scoreIncrement == ScoreIncrement.ScoreIncrementGood;
        }

        /// <summary>
        /// A bad hit keeps the score and adds 0 without consulting ScoreForBadNote. A good hit adds
        /// ScoreForGoodNote plus the bonus of the current combo, so at X3 it adds ScoreForGoodNote
        /// + BonusScoreForComboX3.
        /// </summary>
        private static Score ComputeScoreValue(ScoreIncrement scoreIncrement, ComboState currentComboState, int currentScore)
        {
            if (scoreIncrement == ScoreIncrement.ScoreIncrementBad)
            {
                return new Score(currentScore, 0);
            }

            int scoreIncrementValueFromCombo = ComputeScoreIncrementValueFromCombo(scoreIncrement);
            int scoreIncrementValueFromComboMultiplier = ComputeScoreIncrementValueFromCombo(currentComboState);
            int scoreIncrementToIncrease = scoreIncrementValueFromCombo + scoreIncrementValueFromComboMultiplier;
            int newScore = currentScore + scoreIncrementToIncrease;
            return new Score(newScore, scoreIncrementToIncrease);
        }

        private static int ComputeScoreIncrementValueFromCombo(ScoreIncrement scoreIncrement)
        {
            switch (scoreIncrement)
            {
                case ScoreIncrement.ScoreIncrementBad:
                    return ScoreConst.ScoreForBadNote;
                case ScoreIncrement.ScoreIncrementGood:
                    return ScoreConst.ScoreForGoodNote;
                default:
                    throw new ArgumentOutOfRangeException(nameof(scoreIncrement), scoreIncrement, null);
            }
        }


        /// <summary>
        /// Pairs the new running total with the points this hit added, so ComputeScoreValue can
        /// return both.
        /// </summary>
        private struct Score
        {
            private readonly int _score;
            private readonly int _scoreIncrement;

            public Score(int score, int scoreIncrement)
            {
                _score = score;
                _scoreIncrement = scoreIncrement;
            }

            public int GetScore()
            {
                return _score;
            }

            public int GetScoreIncrement()
            {
                return _scoreIncrement;
            }
        }

        /// <summary>
        /// Bonus added on top of the base points for each combo level; unknown values throw.
        /// </summary>
        private static int ComputeScoreIncrementValueFromCombo(ComboState currentComboState)
        {
            switch (currentComboState)
            {
                case ComboState.ScoreComboX1:
                    return ScoreConst.BonusScoreForComboX1;
                case ComboState.ScoreComboX2:
                    return ScoreConst.BonusScoreForComboX2;
                case ComboState.ScoreComboX3:
                    return ScoreConst.BonusScoreForComboX3;
                case ComboState.ScoreComboX4:
                    return ScoreConst.BonusScoreForComboX4;
                case ComboState.ScoreComboX5:
                    return ScoreConst.BonusScoreForComboX5;
                default:
                    throw new ArgumentOutOfRangeException(nameof(currentComboState), currentComboState, null);
            }
        }

        /// <summary>
        /// Steps the combo up one level. At X5 it throws, so callers must check ShouldIncreaseCombo
        /// first.
        /// </summary>
        private static ComboState IncreaseScoreCombo(ComboState currentComboState)
        {
            switch (currentComboState)
            {
                case ComboState.ScoreComboX1:
                    return ComboState.ScoreComboX2;
                case ComboState.ScoreComboX2:
                    return ComboState.ScoreComboX3;
                case ComboState.ScoreComboX3:
                    return ComboState.ScoreComboX4;
                case ComboState.ScoreComboX4:
                    return ComboState.ScoreComboX5;
                case ComboState.ScoreComboX5:
                    throw new ArgumentException(
                        "We should not be able to call IncreaseScoreCombo once we're at the max combo");
                default:
                    throw new ArgumentOutOfRangeException(nameof(currentComboState), currentComboState, null);
            }
        }

        /// <summary>
        /// Replays every step of the sheet at the given difficulty as a good hit, using the same
        /// combo rules and scoring as IncrementScore. The result is the highest score a run can
        /// reach and the reference for ComputeStarsForSheetAndScore.
        /// </summary>
        public static int ComputeMaxScoreForSheet(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty)
        {
            int score = 0;
            int nbPerfectForTheCurrentCombo = 0;
            ComboState currentComboState = ComboState.ScoreComboX1;
            for (int i = 0; i < sheet.GetSheetMusicSteps(sheetDifficulty).Count; ++i)
            {
                if (ShouldIncreaseCombo(ScoreIncrement.ScoreIncrementGood, nbPerfectForTheCurrentCombo, currentComboState))
                {
                    currentComboState = IncreaseScoreCombo(currentComboState);
                    nbPerfectForTheCurrentCombo = 0;
                }
                else if (ShouldIncreaseCurrentComboSteps(ScoreIncrement.ScoreIncrementGood))
                {
                    nbPerfectForTheCurrentCombo++;
                }
                
                score = ComputeScoreValue(ScoreIncrement.ScoreIncrementGood, currentComboState, score).GetScore();
            }

            return score;
        }

        /// <summary>
        /// Builds the dictionary key for a sheet and difficulty; any other difficulty value throws.
        /// </summary>
        private static string ComputeBestScoreKey(string sheetId, SheetDifficulty sheetDifficulty)
        {
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return sheetId + SuffixEasyBestScoreKey;
                case SheetDifficulty.Medium:
                    return sheetId + SuffixMediumBestScoreKey;
                case SheetDifficulty.Hard:
                    return sheetId + SuffixHardBestScoreKey;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetDifficulty), sheetDifficulty, null);
            }
        }
    }
}
