/*
 * Checks the device audio engine's sampler and sampling synth loads. Each test builds an engine
 * through AudioEngineFactory inside a World and queues loads. It then runs EngineLoop for 0.2
 * seconds so that load callbacks and start/stop events can arrive before the asserts read what was
 * recorded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRAROTIA.Audio;
using UnityEngine;
using Xunit;

namespace DrumsTests.Rules
{
    // What jobs 9 and 27 rest on: the device audio engine's sampler and synth loads.
    public class AudioRulesTests
    {
        /// <summary>
        /// Builds a one-sample configuration whose internal path is resourcePath under the
        /// SamplesBRAROTIA/ prefix, with no extension; the second test expects the played path to
        /// end in .opus.
        /// </summary>
        private static SamplerConfiguration Sample(string sampleId, string resourcePath)
        {
            var configuration = new SamplerConfiguration();
            configuration.AddInternal(sampleId, "SamplesBRAROTIA/" + resourcePath);
            return configuration;
        }

        [Fact]
        public void ASampleStoppedWhileTheNextSamplesLoadIsReportedByItsOwnId()
        {
            using var world = new World();
            var sampler = new GameObject("Audio").AddComponent<AudioEngineFactory>().CreateForApp(0, 4, 0).GetSamplerUnit();
            var events = new List<string>();
            sampler.SampleStarted += id => events.Add("start " + id);
            sampler.SampleStopped += id => events.Add("stop " + id);
            sampler.Load(Sample("kick", "rockpack_mid39_kick"), result => { });
            // The kick load has to settle before Start, or there would be no loaded sample to
            // start.
            EngineLoop.Run(0.2f);

            sampler.Start("kick");
            // The stop comes just before the snare load is queued, and the expected events show it
            // reported as "stop kick", never with the id being loaded.
            sampler.Stop("kick");
            sampler.Load(Sample("snare", "rockpack_mid42_snare"), result => { });
            EngineLoop.Run(0.2f);
            Assert.Equal(new[] { "start kick", "stop kick" }, events);
        }

        [Fact]
        public void ALoadWhoseFilesAreMissingAnswersFailedAndTheLoadedSamplesStillPlay()
        {
            using var world = new World();
            var engine = new GameObject("Audio").AddComponent<AudioEngineFactory>().CreateForApp(0, 4, 2);
            var sampler = engine.GetSamplerUnit();
            var results = new List<LoadingResult>();
            sampler.Load(Sample("kick", "rockpack_mid39_kick"), results.Add);
            EngineLoop.Run(0.2f);
            var missing = new SamplerConfiguration();
            // The external file is never written, so this load is expected to answer failed.
            missing.AddExternal("downloaded", Path.Combine(world.DataPath, "downloaded.opus"));
            sampler.Load(missing, results.Add);
            var instrument = Path.Combine(world.DataPath, "Downloaded");
            Directory.CreateDirectory(instrument);
            // The instrument config names c4.opus, which is never created, so the synth load is
            // expected to fail as well.
            File.WriteAllText(Path.Combine(instrument, "instrument_config.json"), "{\"notes\": [{\"note\": 60, \"file\": \"c4.opus\"}]}");
            engine.GetSamplingSynthUnit().LoadExternal(instrument, results.Add);
            EngineLoop.Run(0.2f);

            // Results arrive in call order: the kick load succeeded and both loads of missing
            // files failed.
            Assert.Equal(new[] { true, false, false }, results.Select(r => r.IsSuccess()));
            sampler.Start("kick");
            // The kick loaded before the failures is still what plays when started.
            Assert.Equal("SamplesBRAROTIA/rockpack_mid39_kick.opus", Java.MusicGaming.SamplerUnit.Played.Last());
        }
    }
}
