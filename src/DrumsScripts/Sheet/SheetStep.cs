/*
 * Holds one drum hit as a time in seconds and a drum id. Builds lists of these from parsed raw
 * note events in input order, mapping each event's MIDI number to a drum through DrumHelper.
 */
using System.Collections.Generic;
using DrumsScripts.Drums;
using DrumsScripts.Sheet.Parser;
using DrumsScripts.Utils;

namespace DrumsScripts.Sheet
{
    /// <summary>
    /// Represent a note in a sheet music.
    /// </summary>
    public class SheetStep
    {
        private readonly float _time; // In s.
        private readonly DrumId _drumId;
    
        public SheetStep(float time, DrumId drumId)
        {
            _time = time;
            _drumId = drumId;
        }

        public float GetTime()
        {
            return _time;
        }

        public DrumId GetDrumIds()
        {
            return _drumId;
        }

        /// <summary>
        /// Keeps the input order and count, with no sorting or filtering. How an unmapped MIDI
        /// number behaves is up to DrumHelper.ConvertMidiToDrumId.
        /// </summary>
        public static List<SheetStep> GenerateSheetStepsFromRawSheetMusicNoteList(
            List<RawEvent> rawNotes)
        {
            List<SheetStep> steps = new List<SheetStep>();

            foreach (var rawNote in rawNotes)
            {
                float time = rawNote.GetTime();
                int instrumentId = rawNote.GetMidi();
                DrumId drumId = DrumHelper.ConvertMidiToDrumId(instrumentId);
                SheetStep sheetStep = new SheetStep(time, drumId);
            
                steps.Add(sheetStep);
            }
            
            return steps;
        }
    }
}
