/*
 * Builds the sample lists the game plays: one list per drum sample pack, filled by DrumHelper, and
 * a fixed set of four game feedback sounds.
 */
using System.Collections.Generic;
using DrumsScripts.Drums;
using DrumsScripts.Utils;

namespace DrumsScripts.Sample
{
    public class SampleProviderImpl : SampleProvider
    {
        /// <summary>
        /// Returns a new dictionary keyed by the five packs Rock, Electro, Jazz, Metal and Percu,
        /// each list coming from DrumHelper.CreateSamplePackSamples. A pack id not added here has
        /// no entry, so indexing it throws KeyNotFoundException.
        /// </summary>
        public Dictionary<SamplePackId, List<Sample>> CreateDrumsSamples()
        {
            var bankSamples = new Dictionary<SamplePackId, List<Sample>>();
            bankSamples.Add(SamplePackId.SamplePackIdRock, DrumHelper.CreateSamplePackSamples(SamplePackId.SamplePackIdRock));
            bankSamples.Add(SamplePackId.SamplePackIdElectro, DrumHelper.CreateSamplePackSamples(SamplePackId.SamplePackIdElectro));
            bankSamples.Add(SamplePackId.SamplePackIdJazz, DrumHelper.CreateSamplePackSamples(SamplePackId.SamplePackIdJazz));
            bankSamples.Add(SamplePackId.SamplePackIdMetal, DrumHelper.CreateSamplePackSamples(SamplePackId.SamplePackIdMetal));
            bankSamples.Add(SamplePackId.SamplePackIdPercu, DrumHelper.CreateSamplePackSamples(SamplePackId.SamplePackIdPercu));
            return bankSamples;
        }

        /// <summary>
        /// Each call creates new Sample objects, each pairing a label string with a DrumId and the
        /// file name DrumHelper derives from that same id.
        /// </summary>
        public List<Sample> CreateGameSamples()
        {
            return new List<Sample>()
            {
                new Sample("game-applause", DrumId.Applause, DrumHelper.ConvertGameSoundDrumIdToFileName(DrumId.Applause)),
                new Sample("game-star-filled", DrumId.StarFilled, DrumHelper.ConvertGameSoundDrumIdToFileName(DrumId.StarFilled)),
                new Sample("game-all-stars-filled", DrumId.StarsAllFilled, DrumHelper.ConvertGameSoundDrumIdToFileName(DrumId.StarsAllFilled)),
                new Sample("game-score-up", DrumId.ScoreUpping, DrumHelper.ConvertGameSoundDrumIdToFileName(DrumId.ScoreUpping))
            };
        }
    }

}
