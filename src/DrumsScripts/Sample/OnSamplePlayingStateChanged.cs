/*
 * Reports one sample changing state; playing gives its new state.
 */
namespace DrumsScripts.Sample
{
    public delegate void OnSamplePlayingStateChanged(Sample sample, bool playing);
}
