/*
 * Carries no value, so handlers must ask SampleManager for the new free-style pack.
 */
using DrumsScripts.Sample;

namespace DrumsScripts.Sample
{
    public delegate void OnFreeStyleSamplePackChanged();
}
