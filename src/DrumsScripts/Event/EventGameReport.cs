/*
 * Builds the payload of one game-report analytics event. Create turns the sheet's type, the chosen
 * difficulty and the subscription flag into fixed lowercase strings. The private constructor packs
 * those strings, the score and the note counts into a serializable inner object, and ToJson
 * serializes that object with Unity's JsonUtility. If the sheet type or difficulty has no mapping,
 * Create throws ArgumentOutOfRangeException before any report is built.
 */
using System;
using DrumsScripts.Sheet;
using UnityEngine;

namespace DrumsScripts.Event
{
    public class EventGameReport
    {
        /// <summary>
        /// Each public field is written as a JSON key with exactly its name, so renaming a field
        /// changes the key that is sent.
        /// </summary>
        [Serializable]
        private class EventGameReportInternal
        {
            public float duration;
            public bool is_tuto;
            public bool is_training;
            public string track_id;
            public string track_type;
            public string user_type;
            public int score;
            public int total_perfect_note;
            public int total_fail_note;
            /// <summary>
            /// This count is derived in the constructor rather than read from the sheet.
            /// </summary>
            public int track_notes_count;
            public string track_difficulty;
        }

        private readonly EventGameReportInternal _eventGameReportInternal;

        private EventGameReport(
            float duration,
            bool isTuto,
            bool isTraining,
            string trackId,
            string trackType,
            string userType,
            int score,
            int totalPerfectNote,
            int totalFailNote,
            string sheetDifficultyString)
        {
            // track_notes_count is the sum of perfect and failed notes, so 120 perfect and 30
            // failed give 150.
            _eventGameReportInternal = new EventGameReportInternal
            {
                duration = duration,
                is_tuto = isTuto,
                is_training = isTraining,
                track_id = trackId,
                track_type = trackType,
                user_type = userType,
                score = score,
                total_perfect_note = totalPerfectNote,
                total_fail_note = totalFailNote,
                track_notes_count = totalPerfectNote + totalFailNote,
                track_difficulty = sheetDifficultyString
            };
        }

        /// <summary>
        /// succeededStep is stored as total_perfect_note and failedStep as total_fail_note.
        /// </summary>
        public static EventGameReport Create(
            Sheet.Sheet sheet,
            bool isTuto,
            bool isTraining,
            bool isUserSubscribed,
            int score,
            int succeededStep,
            int failedStep,
	        SheetDifficulty sheetDifficulty
        )
        {
            string trackType;

            // Free maps to "free", Rewarded to "premium" and Vip to "vip"; any other sheet type
            // throws.
            switch (sheet.GetSheetType())
            {
                case SheetType.Free:
                    trackType = "free";
                    break;
                case SheetType.Rewarded:
                    trackType = "premium";
                    break;
                case SheetType.Vip:
                    trackType = "vip";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            string sheetDifficultyString;

            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    sheetDifficultyString = "easy";
                    break;
                case SheetDifficulty.Medium:
                    sheetDifficultyString = "medium";
                    break;
                case SheetDifficulty.Hard:
                    sheetDifficultyString = "hard";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetDifficulty), sheetDifficulty, null);
            }

            // track_id is the sheet title in lowercase. user_type is "vip" when the user is
            // subscribed and "free" otherwise.
            return new EventGameReport(sheet.GetDuration(),
                isTuto,
                isTraining,
                sheet.GetTitle().ToLower(),
                trackType,
                isUserSubscribed ? "vip" : "free",
                score,
                succeededStep,
                failedStep,
				sheetDifficultyString);
        }

        /// <summary>
        /// The result is a flat JSON object with one key per field of the inner class.
        /// </summary>
        public string ToJson()
        {
            return JsonUtility.ToJson(_eventGameReportInternal);
        }

    }
}
