/*
 * Requests a rewarded ad for a sheet or a sample pack; the callback returns the same item with a
 * bool.
 */
using System;
using DrumsScripts.Sample;
using DrumsScripts.Sheet;

namespace DrumsScripts.Reward
{
    public interface RewardManager
    {
        void RequestReward(Sheet.Sheet sheet, Action<Sheet.Sheet, bool> result);

        void RequestReward(SamplePackId samplePackId, Action<SamplePackId, bool> result);
    }
}
