/*
 * Source of the data list that describes every sample pack.
 */
using System.Collections.Generic;

namespace DrumsScripts.Sample
{
    public interface SamplePackRepository
    {
        List<SamplePackData> GetSamplePackData();
    }
}
