/*
 * Holds a playable sheet: its id, one step list per difficulty, duration, texts, type, drum pack
 * and audio file names, all fixed at construction. The static factory parses the three difficulty
 * files, turns the first track of each into steps, and takes the text and type fields from a
 * config record. The GetNextSheet overloads pick the following sheet from an ordered list,
 * wrapping around. Step lists are copied on the way in and on the way out, so no caller shares the
 * stored lists.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Sample;
using DrumsScripts.Sheet.Parser;

namespace DrumsScripts.Sheet
{
    public class Sheet
    {
        private readonly string _id;
        private readonly List<SheetStep> _sheetMusicStepsEasy;
        private readonly List<SheetStep> _sheetMusicStepsMedium;
        private readonly List<SheetStep> _sheetMusicStepsHard;
        private readonly float _duration;
        private readonly string _title;
        private readonly string _subtitle;
        private readonly SheetType _type;
        private readonly SamplePackId _drumPackId;
        private readonly string _accFileName;
        private readonly string _previewFileName;

        /// <summary>
        /// Every reference argument is null-checked, and the three step lists are copied so later
        /// changes to the caller's lists do not reach the sheet.
        /// </summary>
        public Sheet(string id, List<SheetStep> sheetMusicEasy, List<SheetStep> sheetMusicMedium, List<SheetStep> sheetMusicHard,
            float duration, string title, string subtitle, SheetType type, SamplePackId drumPackId, string accFileName, string prevFileName)
        {
            Precondition.CheckNotNull(id);
            Precondition.CheckNotNull(sheetMusicEasy);
            Precondition.CheckNotNull(sheetMusicMedium);
            Precondition.CheckNotNull(sheetMusicHard);
            Precondition.CheckNotNull(drumPackId);
            Precondition.CheckNotNull(accFileName);
            Precondition.CheckNotNull(prevFileName);
            Precondition.CheckNotNull(title);
            Precondition.CheckNotNull(subtitle);

            _id = id;
            _sheetMusicStepsEasy = new List<SheetStep>(sheetMusicEasy);
            _sheetMusicStepsMedium = new List<SheetStep>(sheetMusicMedium);
            _sheetMusicStepsHard = new List<SheetStep>(sheetMusicHard);
            _duration = duration;
            _title = title;
            _subtitle = subtitle;
            _type = type;
            _accFileName = accFileName;
            _previewFileName = prevFileName;
            _drumPackId = drumPackId;
        }

        public string GetId()
        {
            return _id;
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it freely; an undefined enum
        /// value throws.
        /// </summary>
        public List<SheetStep> GetSheetMusicSteps(SheetDifficulty sheetDifficulty)
        {
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return new List<SheetStep>(_sheetMusicStepsEasy);
                case SheetDifficulty.Medium:
                    return new List<SheetStep>(_sheetMusicStepsMedium);
                case SheetDifficulty.Hard:
                    return new List<SheetStep>(_sheetMusicStepsHard);
                default:
                    throw new ArgumentOutOfRangeException("sheetDifficulty", sheetDifficulty, null);
            }
        }

        public float GetDuration()
        {
            return _duration;
        }

        public string GetTitle()
        {
            return _title;
        }

        public string GetSubtitle()
        {
            return _subtitle;
        }

        public SheetType GetSheetType()
        {
            return _type;
        }

        public string GetAccFileName()
        {
            return _accFileName;
        }

        public string GetPrevFileName()
        {
            return _previewFileName;
        }

        public SamplePackId GetDrumPackId()
        {
            return _drumPackId;
        }

        /// <summary>
        /// Only the first track of each parsed file is used.
        /// </summary>
        public static Sheet GetSheetMusicForRawSheetMusicData(RawSheetMusicData rawSheetMusicData, RawSheetConfig rawSheetConfig)
        {
            RawSheetMusic rawSheetMusicEasy = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(rawSheetMusicData.EasySheetMusicFile);
            RawSheetMusic rawSheetMusicMedium = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(rawSheetMusicData.MediumSheetMusicFile);
            RawSheetMusic rawSheetMusicHard = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(rawSheetMusicData.HardSheetMusicFile);

            List<RawEvent> rawEasyNotes = rawSheetMusicEasy.GetTracks()[0].GetNotes();
            List<SheetStep> sheetMusicStepsEasy = SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(rawEasyNotes);

            List<RawEvent> rawMediumNotes = rawSheetMusicMedium.GetTracks()[0].GetNotes();
            List<SheetStep> sheetMusicStepsMedium = SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(rawMediumNotes);

            List<RawEvent> rawHardNotes = rawSheetMusicHard.GetTracks()[0].GetNotes();
            List<SheetStep> sheetMusicStepsHard = SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(rawHardNotes);

            // Duration is 0.5 past the time of the last Easy note, so a last note at 120.25 gives
            // 120.75. Medium and Hard notes play no part, and an empty Easy list makes the index
            // -1 throw.
            float duration = rawEasyNotes[rawEasyNotes.Count - 1].GetTime() + 0.5f;
            // The config's style becomes the subtitle, and its availability string decides the
            // SheetType.
            return new Sheet(
                rawSheetMusicData.SheetMusicId,
                sheetMusicStepsEasy,
                sheetMusicStepsMedium,
                sheetMusicStepsHard,
                duration,
                rawSheetConfig.GetTitle(),
                rawSheetConfig.GetStyle(),
                SheetTypeUtils.GetSheetTypeForStringType(rawSheetConfig.GetAvailability()),
                rawSheetConfig.GetLinkedDrumPackId(),
                rawSheetConfig.GetAccFileName(),
                rawSheetConfig.GetPrevFileName());
        }

        /// <summary>
        /// Takes the entry after the current one and wraps from the last entry to the first: with
        /// three sheets and the current one at index 2, the result is index 0. An id not in the
        /// list gives index -1, so the first sheet is returned, and an empty list throws.
        /// </summary>
        public static Sheet GetNextSheet(List<Sheet> sheets, Sheet currentSheet)
        {
            int currentSheetIndex = GetSheetIndex(sheets, currentSheet.GetId());
            int nextSheetIndex = currentSheetIndex + 1;
            if (nextSheetIndex >= sheets.Count)
            {
                nextSheetIndex = 0;
            }

            return sheets[nextSheetIndex];
        }

        /// <summary>
        /// Searches forward from the entry after the current one, then from the start up to it, and
        /// returns the first sheet whose type differs from exculedType. With types Free, Vip, Vip,
        /// Free, the current sheet at index 0 and Vip excluded, index 3 is chosen. If every other
        /// sheet has the excluded type, the current sheet is returned even when its own type is
        /// excluded.
        /// </summary>
        public static Sheet GetNextSheet(List<Sheet> sheets, Sheet currentSheet, SheetType exculedType)
        {
            int currentSheetIndex = GetSheetIndex(sheets, currentSheet.GetId());
            for (int i = currentSheetIndex + 1; i < sheets.Count; i++)
            {
                if (sheets[i].GetSheetType() != exculedType)
                {
                    return sheets[i];
                }
            }

            for (int i = 0; i < currentSheetIndex; i++)
            {
                if (sheets[i].GetSheetType() != exculedType)
                {
                    return sheets[i];
                }
            }

            return sheets[currentSheetIndex];
        }

        /// <summary>
        /// Linear search comparing ids by value; the first match wins, and -1 means the id is
        /// absent.
        /// </summary>
        private static int GetSheetIndex(List<Sheet> sheets, string currentSheetId)
        {
            for (int i = 0; i < sheets.Count; i++)
            {
                Sheet sheet = sheets[i];
                if (sheet.GetId() == currentSheetId)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
