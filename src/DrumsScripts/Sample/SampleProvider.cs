/*
 * Builds drum samples grouped by pack, plus one flat list of game samples.
 */
using System.Collections.Generic;
using DrumsScripts.Sheet;

namespace DrumsScripts.Sample
{
    public interface SampleProvider
    {
        Dictionary<SamplePackId, List<Sample>> CreateDrumsSamples();
        List<Sample> CreateGameSamples();
    }
}
