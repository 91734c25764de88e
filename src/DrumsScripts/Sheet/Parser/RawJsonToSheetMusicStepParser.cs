/*
 * Reads a fixed-width run of ASCII digits into a RawSheetMusic with one track of midi/time events.
 * A five-digit note count and one skipped byte come first. Each 13-byte record after that holds a
 * three-digit midi value, one skipped byte, three integer time digits, another skipped byte, four
 * fractional digits and a final skipped byte.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DrumsScripts.Sheet.Parser
{
    public static class RawJsonToSheetMusicStepParser
    {
        private const int NoteOffset = 6;

        private const int NoteLength = 13;
        private const int MidiLength = 3;

        public static RawSheetMusic MapRawSheetMusicDataToRawSheetMusic(TextAsset rawData)
        {
            byte[] bytes = rawData.bytes;
            return MapRawSheetMusicDataToRawSheetMusic(bytes);
        }

        public static RawSheetMusic MapRawSheetMusicDataToRawSheetMusic(byte[] rawDataBytes)
        {
            // Each byte minus 48 is the value of an ASCII digit, so bytes "00012" give 12 notes.
            int numNotes = (rawDataBytes[0] - 48) * 10000 + (rawDataBytes[1] - 48) * 1000 + (rawDataBytes[2] - 48) * 100 + (rawDataBytes[3] - 48) * 10 + (rawDataBytes[4] - 48);
            List<RawEvent> events = new List<RawEvent>(numNotes);
            for (int noteIndex = 0; noteIndex < numNotes; noteIndex++)
            {
                // Record n starts at 6 + 13n, so the third record (n = 2) starts at byte 32.
                int noteStart = NoteOffset + noteIndex * NoteLength;
                int noteTimingStart = noteStart + MidiLength + 1;
                int midi = (rawDataBytes[noteStart] - 48) * 100 + (rawDataBytes[noteStart + 1] - 48) * 10 + (rawDataBytes[noteStart + 2] - 48);
                // Integer digits "012" and fractional digits "5000" give 12 + 0.5 = 12.5. An array
                // shorter than 6 + 13 * numNotes bytes throws IndexOutOfRangeException.
                float time = (float) ((uint) ((rawDataBytes[noteTimingStart] - 48) * 100 + (rawDataBytes[noteTimingStart + 1] - 48) * 10 + (rawDataBytes[noteTimingStart + 2] - 48)) +
                             (uint) (rawDataBytes[noteTimingStart + 4] - 48) * 0.1 +
                             (uint) (rawDataBytes[noteTimingStart + 5] - 48) * 0.01 +
                             (uint) (rawDataBytes[noteTimingStart + 6] - 48) * 0.001 +
                             (uint) (rawDataBytes[noteTimingStart + 7] - 48) * 0.0001);
                RawEvent rawEvent = new RawEvent(midi, time);
                events.Add(rawEvent);
            }

            List<RawNotes> notes = new List<RawNotes>();
            notes.Add(new RawNotes(events));
            return new RawSheetMusic(notes);
        }
    }
}
