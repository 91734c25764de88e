/*
 * Persists which sample pack was used last, as a SamplePackId.
 */
namespace DrumsScripts.Sample
{
    public interface LastUsedSamplePackStorage
    {
        SamplePackId ReadLastUsedSamplePackId();

        void WriteLastUsedSamplePackId(SamplePackId lastUsedSamplePackId);
    }
}
