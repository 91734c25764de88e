/*
 * Maps sheet difficulties to and from their names, to localized display labels and to fixed
 * display colours. Each method switches over the three difficulties and throws for any other
 * value.
 */
using System;
using DrumsScripts.ApplicationPackage;
using UnityEngine;

namespace DrumsScripts.Sheet
{
    public static class SheetDifficultyHelper
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "easy" or a null string falls to the default
        /// branch and throws ArgumentException.
        /// </summary>
        public static SheetDifficulty GetDifficultyForStringRepresentation(string stringDifficulty)
        {
            switch (stringDifficulty)
            {
                case "Easy":
                    return SheetDifficulty.Easy;
                case "Medium":
                    return SheetDifficulty.Medium;
                case "Hard":
                    return SheetDifficulty.Hard;
                default:
                    throw new ArgumentException("Unknown difficulty " + stringDifficulty);
            }
        }

        /// <summary>
        /// Reads the label through the application's localization manager on every call, so the
        /// result is whatever that manager holds for the key at call time.
        /// </summary>
        public static String SheetDifficultyToString(SheetDifficulty sheetDifficulty)
        {
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return ApplicationGraph.GetLocalizationManager().GetLocalizedValue("result_difficulty_easy");
                case SheetDifficulty.Medium:
                    return ApplicationGraph.GetLocalizationManager().GetLocalizedValue("result_difficulty_medium");
                case SheetDifficulty.Hard:
                    return ApplicationGraph.GetLocalizationManager().GetLocalizedValue("result_difficulty_hard");
                default:
                    throw new ArgumentOutOfRangeException("sheetDifficulty", sheetDifficulty, null);
            }
        }

        /// <summary>
        /// Colours are RGB with full alpha; Hard, for example, is (1, 0.86, 0).
        /// </summary>
        public static Color GetColor(SheetDifficulty sheetDifficulty)
        {
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return new Color(0.97f, 0.69f, 0.38f);
                case SheetDifficulty.Medium:
                    return new Color(0.75f, 0.75f, 0.75f);
                case SheetDifficulty.Hard:
                    return new Color(1f, 0.86f, 0f);
                default:
                    throw new ArgumentOutOfRangeException("sheetDifficulty", sheetDifficulty, null);
            }
        }
    }
}
