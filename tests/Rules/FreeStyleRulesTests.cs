using System;
using System.Collections.Generic;
using System.IO;
using DrumsScripts.Audio;
using DrumsScripts.DrumsScene;
using DrumsScripts.Sample;
using DrumsScripts.Store;
using DrumsScripts.UnlockSamplePack;
using Xunit;

namespace DrumsTests.Rules
{
    public class FreeStyleRulesTests
    {
        private class Storage : LastUsedSamplePackStorage
        {
            public SamplePackId Kept;

            public SamplePackId ReadLastUsedSamplePackId() => Kept;

            public void WriteLastUsedSamplePackId(SamplePackId id) => Kept = id;
        }

        private static SamplePackId StartingPack(SamplePackId kept, bool subscribed)
        {
            var repository = Fake<SamplePackRepository>.Make((m, a) => new List<SamplePackData>()).It;
            var manager = new SampleManagerImpl(Fake<AudioManager>.Make().It, repository, new SampleProviderImpl(), new Storage { Kept = kept }, subscribed);
            return manager.GetFreeStyleSamplePack().GetSamplePackId();
        }

        [Fact]
        public void KeptPackIsUsedOnlyWhenFreeOrSubscribedElseRock()
        {
            Assert.Equal(SamplePackId.SamplePackIdRock, StartingPack(SamplePackId.Undefined, true));
            Assert.Equal(SamplePackId.SamplePackIdRock, StartingPack(SamplePackId.SamplePackIdMetal, false));
            Assert.Equal(SamplePackId.SamplePackIdRock, StartingPack(SamplePackId.SamplePackIdJazz, false));
            Assert.Equal(SamplePackId.SamplePackIdJazz, StartingPack(SamplePackId.SamplePackIdJazz, true));
        }

        [Fact]
        public void ChoosingAPackKeepsItAndAnUnreadableFileReadsUndefined()
        {
            using var world = new World();
            var storage = new LastUsedSamplePackStorageImpl();
            var manager = new SampleManagerImpl(Fake<AudioManager>.Make().It, Fake<SamplePackRepository>.Make((m, a) => new List<SamplePackData>()).It,
                new SampleProviderImpl(), storage, false);
            var changes = 0;
            manager.FreeStyleSamplePackChangedEvent += () => changes++;
            manager.SetFreeStyleSamplePack(SamplePackId.SamplePackIdRock);
            manager.SetFreeStyleSamplePack(SamplePackId.SamplePackIdPercu);
            Assert.Equal(1, changes);
            Assert.Equal(SamplePackId.SamplePackIdPercu, storage.ReadLastUsedSamplePackId());
            Assert.Throws<Exception>(() => manager.SetFreeStyleSamplePack(SamplePackId.Undefined));
            File.WriteAllText(Path.Combine(world.DataPath, "last-used-sample-pack"), "99");
            Assert.Equal(SamplePackId.Undefined, storage.ReadLastUsedSamplePackId());
        }

        [Fact]
        public void RockIsAlwaysUnlockedOthersByRewardOrSubscription()
        {
            var subscribed = false;
            var unlocks = new RamUnlockSamplePackManager(Fake<InAppManager>.Make((m, a) => m == "IsSubscribe" ? subscribed : null).It);
            var changed = new List<SamplePackId>();
            unlocks.OnSamplePackIdStateChanged += changed.Add;
            Assert.True(unlocks.IsSamplePackUnlocked(SamplePackId.SamplePackIdRock));
            Assert.False(unlocks.IsSamplePackUnlocked(SamplePackId.SamplePackIdMetal));
            unlocks.UnlockSamplePack(SamplePackId.SamplePackIdMetal);
            Assert.True(unlocks.IsSamplePackUnlocked(SamplePackId.SamplePackIdMetal));
            Assert.False(unlocks.IsSamplePackUnlocked(SamplePackId.SamplePackIdJazz));
            subscribed = true;
            Assert.True(unlocks.IsSamplePackUnlocked(SamplePackId.SamplePackIdJazz));
            Assert.Equal(new[] { SamplePackId.SamplePackIdMetal }, changed);
        }

        [Fact]
        public void PreviewEndsAtEndOfFileAndAnotherRowReplacesIt()
        {
            using var session = Session.AtCatalogue();
            session.Run("click CatalogueScreen.OnFreeStyleButtonClicked", "wait 1", "click FreeStyleImportButton", "wait 1",
                "click FreePreview_basic_beat", "wait 1", "click FreePreview_steady_groove", "wait 1");
            var preview = DrumsSceneGraph.GetPreviewManager();
            Assert.Equal("steady_groove", preview.GetSheetInPreview().GetId());
            Assert.True(preview.IsPlaying());
            session.Run("wait 16");
            Assert.Null(preview.GetSheetInPreview());
            Assert.False(preview.IsPlaying());
            Assert.Equal(0, preview.GetPreviewCurrentTime());
        }
    }
}
