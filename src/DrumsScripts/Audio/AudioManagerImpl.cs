/*
 * Implements the app's audio manager on top of an audio engine: drum samples play through the
 * engine's sampler unit and music through player 0 of its multi-player unit. The constructor
 * subscribes to sampler and player events, and Destroy unsubscribes before destroying the engine.
 * Those events are re-raised as the manager's own events, with the sampler's sample id mapped back
 * to a Sample. Samples must have been loaded successfully before they can be played or stopped.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Sample;
using JetBrains.Annotations;
using BRAROTIA.Audio;

namespace DrumsScripts.Audio
{
    public class AudioManagerImpl : AudioManager
    {
        private readonly BRAROTIA.Audio.MusicGamingAudioEngine _musicGamingAudioEngine;

        /// <summary>
        /// Holds the samples from the last load, and only once that load has reported success.
        /// PlaySample, StopSample and the stop event all look samples up here.
        /// </summary>
        private readonly List<Sample.Sample> _loadedSamples;
        private readonly BRAROTIA.Audio.SamplerUnit _samplerUnit;
        private readonly Player _musicPlayer;

        /// <summary>
        /// Name passed to the last music load, without the folder prefix. It is null if that load
        /// failed.
        /// </summary>
        [CanBeNull] private string _loadedMusicName;

        private event OnAudioSampleStopped _sampleStoppedPlayingEvent;
        public event Action<bool> MusicPlayingStateChanged;
        public event Action MusicEndOfFileReached;

        public AudioManagerImpl(BRAROTIA.Audio.MusicGamingAudioEngine musicGamingAudioEngine)
        {
            _musicGamingAudioEngine = musicGamingAudioEngine;

            _loadedSamples = new List<Sample.Sample>();

            var multiPlayerUnit = _musicGamingAudioEngine.GetMultiPlayerUnit();

            _samplerUnit = _musicGamingAudioEngine.GetSamplerUnit();
            _samplerUnit.SampleStopped += SamplerUnitOnSampleStopped;

            _musicPlayer = multiPlayerUnit.GetPlayer(0);
            _musicPlayer.PlayingStateChanged += MusicPlayerOnPlayingStateChanged;
            _musicPlayer.EndOfFileReached += MusicPlayerOnEndOfFileReached;
        }

        /// <summary>
        /// Explicit accessors forward subscriptions to the private event field, which
        /// SamplerUnitOnSampleStopped raises.
        /// </summary>
        public event OnAudioSampleStopped SampleStoppedPlayingEvent
        {
            add => _sampleStoppedPlayingEvent += value;
            remove => _sampleStoppedPlayingEvent -= value;
        }

        public void Destroy()
        {
            _samplerUnit.SampleStopped -= SamplerUnitOnSampleStopped;
            _musicPlayer.PlayingStateChanged -= MusicPlayerOnPlayingStateChanged;
            _musicPlayer.EndOfFileReached -= MusicPlayerOnEndOfFileReached;

            _musicGamingAudioEngine.Destroy();
        }

        /// <summary>
        /// The list is cleared before loading starts and refilled only when the sampler reports
        /// success. Until then, or after a failure, PlaySample and StopSample throw for every
        /// sample. For example, a FilePath of kick.wav is loaded from SamplesBRAROTIA/kick.wav.
        /// </summary>
        public void LoadSamples(List<Sample.Sample> samples)
        {
            Precondition.CheckNotNull(samples);

            _loadedSamples.Clear();

            var configuration = new SamplerConfiguration();

            foreach (var sample in samples)
            {
                configuration.AddInternal(sample.Id, "SamplesBRAROTIA/" + sample.FilePath);
            }

            _samplerUnit.Load(configuration, result =>
            {
                if (result.IsSuccess())
                {
                    _loadedSamples.AddRange(samples);
                }
            });
        }

        public void PlaySample(Sample.Sample sample)
        {
            AssertSampleLoaded(sample);

            _samplerUnit.Start(sample.Id);
        }

        public void StopSample(Sample.Sample sample)
        {
            AssertSampleLoaded(sample);

            _samplerUnit.Stop(sample.Id);
        }


        public void StopAllSamples()
        {
            _samplerUnit.StopAll();
        }


        /// <summary>
        /// The name is prefixed with AllMusic/ for loading, but stored without the prefix. For
        /// example, song1 loads AllMusic/song1, and GetLoadedMusicName then returns song1.
        /// </summary>
        public void LoadInternalMusic(string musicName, [CanBeNull] Action onLoadedCallback = null)
        {
            _musicPlayer.LoadInternal("AllMusic/" + musicName, result =>
            {
                _loadedMusicName = result.IsSuccess() ? musicName : null;

                if (onLoadedCallback != null)
                    onLoadedCallback();
            });
        }

        /// <summary>
        /// The name is passed to the player unchanged and recorded the same way as for internal
        /// music.
        /// </summary>
        public void LoadExternalMusic(string musicName, [CanBeNull] Action onLoadedCallback = null)
        {
            _musicPlayer.LoadExternal(musicName, result =>
            {
                _loadedMusicName = result.IsSuccess() ? musicName : null;

                if (onLoadedCallback != null)
                    onLoadedCallback();
            });
        }

        public bool IsPlayingMusic()
        {
            return _musicPlayer.IsPlaying();
        }

        public string GetLoadedMusicName()
        {
            return _loadedMusicName;
        }

        public double GetPlayerTimePosition()
        {
            return _musicPlayer.GetCurrentTime();
        }

        public double GetPlayerTotalTime()
        {
            return _musicPlayer.GetTotalTime();
        }

        public void PlayMusic()
        {
            _musicPlayer.Play();
        }


        public void SeekMusic(float time)
        {
            _musicPlayer.Seek(time);
        }

        public void PauseMusic()
        {
            _musicPlayer.Pause();
        }

        public void StopMusic()
        {
            _musicPlayer.Stop();
        }

        public void SetMusicVolume(float volume)
        {
            _musicPlayer.SetVolume(volume);
        }

        public void SetAudioRendering(bool isAudioRendering)
        {
            _musicGamingAudioEngine.SetAudioRendering(isAudioRendering);
        }

        /// <summary>
        /// Guards sample calls so that a sample missing from the last successful load throws
        /// ArgumentException naming its DrumId.
        /// </summary>
        private void AssertSampleLoaded(Sample.Sample sample)
        {
            if (!_loadedSamples.Contains(sample))
            {
                throw new ArgumentException("Sample not loaded: " + sample.DrumId);
            }
        }

        /// <summary>
        /// Drops the player argument and forwards only the new playing state, and only when there
        /// are subscribers.
        /// </summary>
        private void MusicPlayerOnPlayingStateChanged(Player player, bool state)
        {
            if (MusicPlayingStateChanged != null)
            {
                MusicPlayingStateChanged(state);
            }
        }

        private void MusicPlayerOnEndOfFileReached(Player player)
        {
            if (MusicEndOfFileReached != null)
            {
                MusicEndOfFileReached();
            }
        }

        /// <summary>
        /// Maps the sampler's id back to a loaded Sample and checks the result is non-null before
        /// raising the event, so subscribers receive a Sample and not a raw id.
        /// </summary>
        private void SamplerUnitOnSampleStopped(string sampleId)
        {
            var sample = Sample.Sample.Extract(_loadedSamples, sampleId);
            Precondition.CheckNotNull(sample);

            if (_sampleStoppedPlayingEvent != null)
            {
                _sampleStoppedPlayingEvent(sample);
            }
        }
    }
}
