/*
 * Combines drum-sample playback with a single music track. Samples are loaded as a list and then
 * played or stopped one at a time. Music is loaded by name, then played, paused, seeked and
 * stopped, with events for play-state changes and end of file.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using DrumsScripts.Sample;

namespace DrumsScripts.Audio
{
    /// <summary>
    /// The type is written as Sample.Sample because Sample alone resolves to the
    /// DrumsScripts.Sample namespace inside this namespace.
    /// </summary>
    public delegate void OnAudioSampleStopped(Sample.Sample sample);
    
    public interface AudioManager
    {
        event OnAudioSampleStopped SampleStoppedPlayingEvent;
        event Action<bool> MusicPlayingStateChanged;
        event Action MusicEndOfFileReached;

        void Destroy();

        void LoadSamples(List<Sample.Sample> samples);

        void PlaySample(Sample.Sample sample);

        void StopSample(Sample.Sample sample);

        void StopAllSamples();

        void LoadInternalMusic(string musicName, Action onLoadedCallback = null);

        void LoadExternalMusic(string musicName, Action onLoadedCallback = null);
        
        bool IsPlayingMusic();
        
        /// <summary>
        /// May return null, so check it before use.
        /// </summary>
        [CanBeNull]
        String GetLoadedMusicName();
        
        /// <summary>
        /// Position and total time are doubles but SeekMusic takes a float. A position read back
        /// needs an explicit cast to be passed in, and that cast can lose precision.
        /// </summary>
        double GetPlayerTimePosition();
        
        double GetPlayerTotalTime();
        
        void PlayMusic();
        
        void SeekMusic(float time);
     
        void PauseMusic();

        void StopMusic();

        void SetMusicVolume(float volume);

        void SetAudioRendering(bool isAudioRendering);
    }
}
