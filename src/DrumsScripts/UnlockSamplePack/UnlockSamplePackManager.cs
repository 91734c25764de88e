/*
 * Unlocks sample packs by id, says whether a pack is unlocked, and raises an event with the id
 * that changed.
 */
using System;
using DrumsScripts.Sample;

namespace DrumsScripts.UnlockSamplePack
{
    public interface UnlockSamplePackManager
    {
        event Action<SamplePackId> OnSamplePackIdStateChanged;
        void UnlockSamplePack(SamplePackId samplePackId);

        bool IsSamplePackUnlocked(SamplePackId samplePackId);
    }
}
