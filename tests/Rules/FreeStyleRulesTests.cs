/*
 * Checks the free-style sample-pack rules: which pack play starts on, how a chosen pack is kept on
 * disk, which packs are unlocked, what the drum selection list does for a locked VIP pack, how
 * loaded samples are matched and played, and how a song preview ends. Most tests build the code
 * under test from Fake<T>.Make objects. Their optional handler answers by method name and
 * arguments, and their Calls list is read back to see what was called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BRAROTIA.Audio;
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
        /// <summary>
        /// In-memory pack storage whose Kept field both seeds the read and records the write.
        /// </summary>
        private class Storage : LastUsedSamplePackStorage
        {
            public SamplePackId Kept;

            public SamplePackId ReadLastUsedSamplePackId() => Kept;

            public void WriteLastUsedSamplePackId(SamplePackId id) => Kept = id;
        }

        /// <summary>
        /// Builds a sample manager over an empty pack repository and the given kept pack, and
        /// returns the pack free style starts on.
        /// </summary>
        private static SamplePackId StartingPack(SamplePackId kept, bool subscribed)
        {
            var repository = Fake<SamplePackRepository>.Make((m, a) => new List<SamplePackData>()).It;
            var manager = new SampleManagerImpl(Fake<AudioManager>.Make().It, repository, new SampleProviderImpl(), new Storage { Kept = kept }, subscribed);
            return manager.GetFreeStyleSamplePack().GetSamplePackId();
        }

        [Fact]
        public void KeptPackIsUsedOnlyWhenFreeOrSubscribedElseRock()
        {
            // Undefined falls back to Rock even for a subscriber; Metal and Jazz without a
            // subscription also fall back to Rock.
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
            // Storage starts empty, so Rock is already current and setting it raises no event;
            // Percu is a change and raises the single one counted.
            manager.SetFreeStyleSamplePack(SamplePackId.SamplePackIdRock);
            manager.SetFreeStyleSamplePack(SamplePackId.SamplePackIdPercu);
            Assert.Equal(1, changes);
            Assert.Equal(SamplePackId.SamplePackIdPercu, storage.ReadLastUsedSamplePackId());
            // Undefined is refused with an exception.
            Assert.Throws<Exception>(() => manager.SetFreeStyleSamplePack(SamplePackId.Undefined));
            // "99" names no pack, so the stored value reads as Undefined.
            File.WriteAllText(Path.Combine(world.DataPath, "last-used-sample-pack"), "99");
            Assert.Equal(SamplePackId.Undefined, storage.ReadLastUsedSamplePackId());
        }

        [Fact]
        public void RockIsAlwaysUnlockedOthersByRewardOrSubscription()
        {
            var subscribed = false;
            // The handler reads the captured subscribed variable on each call, so flipping it
            // changes the answer without rebuilding the manager.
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
            // Only the reward unlock raises the state event; the later subscription change raises
            // none.
            Assert.Equal(new[] { SamplePackId.SamplePackIdMetal }, changed);
        }

        [Fact]
        public void ALockedVipPackClickedOpensTheStoreAndTheListStaysOnTheCurrentPack()
        {
            // One pack of each type: Rock free, Electro rewarded, Jazz VIP.
            var packs = new List<SamplePack> { new SamplePack(SamplePackId.SamplePackIdRock, SamplePackType.Free, "Rock"),
                new SamplePack(SamplePackId.SamplePackIdElectro, SamplePackType.Rewarded, "Electro"), new SamplePack(SamplePackId.SamplePackIdJazz, SamplePackType.Vip, "Jazz") };
            var view = Fake<DrumsScripts.DrumSelection.DrumSelectionView>.Make();
            var screens = Fake<DrumsScripts.Screen.ScreenManager>.Make();
            var presenter = new DrumsScripts.DrumSelection.DrumSelectionPresenter(view.It, screens.It,
                Fake<SampleManager>.Make((m, a) => m == "GetSamplePacks" ? packs : m == "GetFreeStyleSamplePack" ? packs[0] : null).It,
                Fake<InAppManager>.Make().It, Fake<DrumsScripts.Blur.BlurManager>.Make().It, Fake<DrumsScripts.Quality.QualityManager>.Make().It,
                Fake<DrumsScripts.Devices.DeviceManager>.Make().It, Fake<DrumsScripts.GlobalInput.GlobalInputManager>.Make().It,
                Fake<UnlockSamplePackManager>.Make().It, Fake<DrumsScripts.Reward.RewardManager>.Make().It, Fake<DrumsScripts.Event.EventManager>.Make().It);
            presenter.Start();

            ((DrumsScripts.DrumSelection.DrumSelectionItemViewBehaviour.PackClickedListener)view.Calls.Find(c => c.Method == "DisplayDrumPacks").Args[3]).OnPackClicked(packs[2]);
            // The first screen call after the click shows the store.
            Assert.Equal("ShowStoreScreen", screens.Calls[0].Method);
            // The last SetCurrentSamplePackId call keeps Rock at index 0.
            Assert.Equal(new object[] { SamplePackId.SamplePackIdRock, 0 }, view.Calls.FindLast(c => c.Method == "SetCurrentSamplePackId").Args);
        }

        [Fact]
        public void ASampleEqualToALoadedOnePlaysAndAFailedLoadLeavesNoSampleToPlay()
        {
            // The fake Load calls its callback at once with the captured status, so each
            // LoadSamples call settles within the call.
            var status = LoadingStatus.Ok;
            var sampler = Fake<SamplerUnit>.Make((m, a) =>
            {
                if (m == "Load") ((Action<LoadingResult>)a[1])(new LoadingResult(status));
                return null;
            });
            var players = Fake<MultiPlayerUnit>.Make((m, a) => Fake<Player>.Make().It);
            var engine = Fake<MusicGamingAudioEngine>.Make((m, a) => m == "GetSamplerUnit" ? sampler.It : m == "GetMultiPlayerUnit" ? players.It : null);
            var audio = new AudioManagerImpl(engine.It);
            var samples = new SampleProviderImpl().CreateGameSamples();
            // A second, separately built list, so the sample is equal in value to the loaded one
            // but is a different object.
            var sameSample = new SampleProviderImpl().CreateGameSamples()[0];

            audio.LoadSamples(samples);
            Assert.Equal(samples[0], sameSample);
            Assert.Equal(samples[0].GetHashCode(), sameSample.GetHashCode());
            audio.PlaySample(sameSample);
            // Playing the equal copy starts the sampler with the loaded sample's id, which is why
            // equality and hash code are checked first.
            Assert.Contains(sampler.Calls, c => c.Method == "Start" && (string)c.Args[0] == samples[0].Id);

            status = LoadingStatus.Failed;
            audio.LoadSamples(samples);
            // After a failed reload, playing the same sample throws ArgumentException.
            Assert.Throws<ArgumentException>(() => audio.PlaySample(samples[0]));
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
            // After 16 seconds the preview has reached the end of its file.
            session.Run("wait 16");
            Assert.Null(preview.GetSheetInPreview());
            Assert.False(preview.IsPlaying());
            // An ended preview clears its sheet, stops and resets its time to 0.
            Assert.Equal(0, preview.GetPreviewCurrentTime());
        }
    }
}
