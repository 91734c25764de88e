/*
 * Tracks which sample packs are unlocked and keeps the list only in memory. Rock is always
 * unlocked, and an active subscription unlocks every pack. Other packs count only after
 * UnlockSamplePack has been called on this instance.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Sample;
using DrumsScripts.Store;

namespace DrumsScripts.UnlockSamplePack
{
    public class RamUnlockSamplePackManager : UnlockSamplePackManager
    {
        private readonly InAppManager _inAppManager;

        private readonly List<SamplePackId> _unlockedSamplePackIds;

        public RamUnlockSamplePackManager(InAppManager inAppManager)
        {
            _inAppManager = inAppManager;
            
            // Nothing here writes this list to storage, so unlocks last only as long as this
            // object does.
            _unlockedSamplePackIds = new List<SamplePackId>();
        }

        public event Action<SamplePackId> OnSamplePackIdStateChanged;

        public void UnlockSamplePack(SamplePackId samplePackId)
        {            
            // Contains check keeps the list free of duplicates.
            if (!_unlockedSamplePackIds.Contains(samplePackId))
            {                
                _unlockedSamplePackIds.Add(samplePackId);   
            }

            // Fires on every call, even when the pack was already in the list.
            OnSamplePackIdStateChanged?.Invoke(samplePackId);
        }

        public bool IsSamplePackUnlocked(SamplePackId samplePackId)
        {
            if (samplePackId == SamplePackId.SamplePackIdRock)
            {
                return true;
            }

            // A subscription unlocks every pack without adding any of them to the list, so if the
            // subscription ends, only explicit unlocks and Rock remain.
            if (_inAppManager.IsSubscribe())
            {
                return true;
            }

            return _unlockedSamplePackIds.Contains(samplePackId);
        }
    }
}
