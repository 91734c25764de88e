// Stand-in for the sampler of the device audio engine (com.brarotia.sdk.audioengine.musicgaming.SamplerUnit,
// SamplePathHolder): samples by index in load order, at most N sounding at once; start and stop reach the
// listener (SamplerUnit$Listener); which samples load and play is recorded for the host and tests.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Java.MusicGaming
{
    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.SamplePathHolder")]
    public class SamplePathHolder
    {
        // (is a resource path, path) in the order added.
        internal readonly List<KeyValuePair<bool, string>> Paths = new List<KeyValuePair<bool, string>>();

        public void addResourcePath(string resourcePath)
        {
            Paths.Add(new KeyValuePair<bool, string>(true, resourcePath));
        }

        public void addDiskPath(string diskPath)
        {
            Paths.Add(new KeyValuePair<bool, string>(false, diskPath));
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.SamplerUnit")]
    public class SamplerUnit
    {
        // Paths of the samples of the last load, by index (host/test-facing).
        public static readonly List<string> Loaded = new List<string>();

        // Path of every sample started, in order (host/test-facing).
        public static readonly List<string> Played = new List<string>();

        private readonly int _maxSimultaneousSamples;
        private readonly List<string> _paths = new List<string>();
        private readonly List<float> _durations = new List<float>();
        private readonly List<KeyValuePair<int, float>> _voices = new List<KeyValuePair<int, float>>();
        private AndroidJavaProxy _listener;

        public SamplerUnit(int maxSimultaneousSamples)
        {
            _maxSimultaneousSamples = maxSimultaneousSamples;
        }

        public void setListener(AndroidJavaProxy listener)
        {
            _listener = listener;
        }

        // Resource paths are read where the extractor put them; a missing or unreadable file loads silent.
        public void load(SamplePathHolder samplePathHolder)
        {
            while (_voices.Count > 0) StopVoice(0);
            _paths.Clear();
            _durations.Clear();
            Loaded.Clear();
            foreach (var path in samplePathHolder.Paths)
            {
                var file = path.Key ? Extractor.CacheFile("sampler", path.Value) : path.Value;
                _paths.Add(path.Value);
                _durations.Add(File.Exists(file) ? System.Math.Max(0, AudioFiles.ReadDuration(file)) : 0);
                Loaded.Add(path.Value);
            }
        }

        public void playSample(int sampleIndex)
        {
            var path = _paths[sampleIndex];
            if (_voices.Count >= _maxSimultaneousSamples) StopVoice(0);
            _voices.Add(new KeyValuePair<int, float>(sampleIndex, 0));
            Played.Add(path);
            _listener?.Invoke("onSampleStarted", new object[] { sampleIndex });
        }

        public void stopSample(int sampleIndex)
        {
            for (var i = _voices.Count - 1; i >= 0; i--)
                if (_voices[i].Key == sampleIndex) StopVoice(i);
        }

        public float getDuration(int sampleIndex)
        {
            return _durations[sampleIndex];
        }

        private void StopVoice(int voice)
        {
            var sampleIndex = _voices[voice].Key;
            _voices.RemoveAt(voice);
            _listener?.Invoke("onSampleStopped", new object[] { sampleIndex });
        }

        internal void Advance(float seconds)
        {
            for (var i = 0; i < _voices.Count; i++)
                _voices[i] = new KeyValuePair<int, float>(_voices[i].Key, _voices[i].Value + seconds);
            for (var i = 0; i < _voices.Count;)
            {
                if (_voices[i].Value >= _durations[_voices[i].Key]) StopVoice(i);
                else i++;
            }
        }
    }
}
