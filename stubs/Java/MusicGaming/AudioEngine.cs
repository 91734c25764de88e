// Stand-in for the device audio engine com.brarotia.sdk.audioengine.musicgaming.AudioEngine and its
// configs: no sound is made; the engine clock steps at the end of each host frame (Time.realtimeSinceStartup).
using System.Collections.Generic;
using UnityEngine;

namespace Java.MusicGaming
{
    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.AudioEngine")]
    public class AudioEngine
    {
        // Engines alive, oldest first (host/test-facing).
        public static readonly List<AudioEngine> Engines = new List<AudioEngine>();

        // Whether audio is rendered; while it is not, the engine clock stands still.
        public static bool AudioRendering = true;

        public readonly MultiPlayerUnit MultiPlayer;
        public readonly SamplerUnit Sampler;
        public readonly SamplingSynthUnit SamplingSynth;

        private float _lastTime;

        public AudioEngine(Unity.Activity context, AudioEngineConfig audioEngineConfig, SamplerConfig samplerConfig,
            SamplingSynthConfig samplingSynthConfig, MultiPlayerConfig multiPlayerConfig)
        {
            if (multiPlayerConfig != null) MultiPlayer = new MultiPlayerUnit(multiPlayerConfig.NbPlayers);
            if (samplerConfig != null) Sampler = new SamplerUnit(samplerConfig.MaxSimultaneousSamples);
            if (samplingSynthConfig != null) SamplingSynth = new SamplingSynthUnit();
            _lastTime = Time.realtimeSinceStartup;
            EngineLoop.FrameEnded += Advance;
            Engines.Add(this);
        }

        public static void setAudioRendering(bool enable)
        {
            AudioRendering = enable;
        }

        public MultiPlayerUnit getMultiPlayerUnit()
        {
            return MultiPlayer;
        }

        public SamplerUnit getSamplerUnit()
        {
            return Sampler;
        }

        public SamplingSynthUnit getSamplingSynthUnit()
        {
            return SamplingSynth;
        }

        public void destroy()
        {
            Engines.Remove(this);
            EngineLoop.FrameEnded -= Advance;
        }

        internal static void Reset()
        {
            Engines.Clear();
            AudioRendering = true;
            SamplerUnit.Loaded.Clear();
            SamplerUnit.Played.Clear();
            SamplingSynthUnit.Notes.Clear();
        }

        // One engine clock step at the end of each frame.
        private void Advance()
        {
            var now = Time.realtimeSinceStartup;
            var seconds = AudioRendering ? now - _lastTime : 0f;
            _lastTime = now;
            MultiPlayer?.Advance(seconds);
            Sampler?.Advance(seconds);
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.AudioEngineConfig")]
    public class AudioEngineConfig
    {
        public AudioEngineConfig(int nbChannels, int sharedMode)
        {
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.MultiPlayerConfig")]
    public class MultiPlayerConfig
    {
        public readonly int NbPlayers;

        public MultiPlayerConfig(int nbPlayers)
        {
            NbPlayers = nbPlayers;
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.SamplerConfig")]
    public class SamplerConfig
    {
        public readonly int MaxSimultaneousSamples;

        public SamplerConfig(int nbSamples, int maxSimultaneousSamples)
        {
            MaxSimultaneousSamples = maxSimultaneousSamples;
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.SamplingSynthConfig")]
    public class SamplingSynthConfig
    {
        public SamplingSynthConfig(int nbTracks, int maxPolyphony)
        {
        }
    }
}
