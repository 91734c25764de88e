/*
 * Synth loaded from a sample directory on disk or in resources. It plays notes on and off per
 * track index with a note number and velocity, sets the pedal per track, stops all notes with an
 * optional audio clear, and sets the number of tracks.
 */
using System;

namespace BRAROTIA.Audio  
{ 
    public interface SamplingSynthUnit
    {
        void LoadExternal(string diskDirectoryPath, Action<LoadingResult> completion);

        void LoadInternal(string resourceDirectoryPath, Action<LoadingResult> completion);

        void NoteOn(int trackIndex, int noteNumber, int velocity);

        void NoteOff(int trackIndex, int noteNumber);

        void PedalOn(int trackIndex);

        void PedalOff(int trackIndex);

        void StopAllNotes(bool clearAudio);

        void SetNumberTracks(int nbTracks);
    }
}
