/*
 * Tests the free-style drum screen opened from the catalogue. Pressing a drum plays a sample from
 * the chosen pack, and the drum list either switches packs or sends a locked one to the store. An
 * imported sheet loads into the music player, and a catalogue preview button starts and stops a
 * preview. Music reads the first player of the first audio engine, and the pack choice is checked
 * through the last-used-sample-pack file in the session's data path.
 */
using System.IO;
using System.Linq;
using DrumsScripts.FreeStyle;
using Java.MusicGaming;
using Xunit;

namespace DrumsTests.Jobs
{
    public class FreeStyleTests
    {
        private const string OpenFreeStyle = "click CatalogueScreen.OnFreeStyleButtonClicked";

        /// <summary>
        /// This is a property, so it is read again on each use and reflects the player's state
        /// after the latest commands.
        /// </summary>
        private static PlayerState Music => AudioEngine.Engines[0].MultiPlayer.Players[0];

        [Fact]
        public void APressOnADrumPlaysItsSampleOfTheChosenPack()
        {
            using var session = Session.AtCatalogue();
            // The kick is left pressed so that the pedal animator's pressed flag can be checked
            // before the release below.
            session.Run(OpenFreeStyle, "wait 1", "press FreeDrumSnare", "release FreeDrumSnare", "press FreeDrumKick");
            Assert.Equal(new[] { "SamplesBRAROTIA/rockpack_mid42_snare.opus", "SamplesBRAROTIA/rockpack_mid39_kick.opus" }, SamplerUnit.Played.TakeLast(2));
            Assert.Contains("[FreeStyleScreen] | Audio=sample SamplesBRAROTIA/rockpack_mid39_kick.opus", session.Screen());
            var pedal = (UnityEngine.Animator)DrumsHost.Blank.Get(UnityEngine.Object.FindObjectsOfType<FreeStyleScreen>().Single(), "_handleAnimatorController");
            Assert.True(pedal.GetBool(UnityEngine.Animator.StringToHash("pressed")));
            session.Run("release FreeDrumKick");
            Assert.False(pedal.GetBool(UnityEngine.Animator.StringToHash("pressed")));
        }

        [Fact]
        public void DrumListSelectsFreeAndRewardedPacksAndSendsVipToTheStore()
        {
            using var session = Session.AtCatalogue();
            var lastUsed = Path.Combine(session.DataPath, "last-used-sample-pack");
            var events = new StoreTests.EventLog();
            var output = session.Run(OpenFreeStyle, "wait 1", "click FreeStyleDrumsListButton", "wait 1", "screen",
                "click PackElectro", "wait 1", "press FreeDrumSnare");
            Assert.Contains("title=Rock | title=Electro | title=Jazz | title=Metal | title=Djembe", output);
            Assert.Contains("ad_displayed", events.Types);
            Assert.Equal("SamplesBRAROTIA/electropack_mid42_snare.opus", SamplerUnit.Played.Last());
            // The file stores one number per pack, and it is not the pack's place in the list:
            // Electro writes 1 and Rock, listed first, writes 5.
            Assert.Equal("1", File.ReadAllText(lastUsed));

            // Choosing Jazz opens the store instead of switching packs, and back returns to the
            // screen where Rock can still be picked.
            session.Run("click FreeStyleDrumsListButton", "wait 1", "click PackJazz", "wait 1");
            Assert.Contains("[StoreScreen]", session.Screen());
            session.Run("back", "wait 1", "click PackRock", "wait 1", "press FreeDrumSnare");
            Assert.Equal("SamplesBRAROTIA/rockpack_mid42_snare.opus", SamplerUnit.Played.Last());
            Assert.Equal("5", File.ReadAllText(lastUsed));
        }

        [Fact]
        public void ImportedSheetLoadsIntoThePlayerWhichPlaysPausesAndSeeks()
        {
            using var session = Session.AtCatalogue();
            var output = session.Run(OpenFreeStyle, "wait 1", "click FreeStyleImportButton", "wait 1", "screen", "click FreeSheet_basic_beat", "wait 1",
                "click FreeStylePlayPauseButton", "wait 2");
            Assert.Contains("[FreeStyleCatalogueScreenBehavior] | title=Basic Beat", output);
            Assert.True(Music.Playing);
            Assert.EndsWith("basic_beat_acc.wav", Music.File);
            // The seek is given as a fraction of the track; pausing right after it keeps the
            // position inside the 6 to 6.6 s window checked below.
            session.Run("click SeekBarDrag.Drag 0.5", "click FreeStylePlayPauseButton", "wait 1");
            Assert.False(Music.Playing);
            Assert.InRange(Music.Position, 6f, 6.6f);
            Assert.Contains("progressText=00:06", session.Screen());
            session.Run("click FreeStyleImportButton", "wait 1", "back", "wait 1");
            Assert.DoesNotContain("FreeStyleCatalogueScreenBehavior", session.Screen());
            Assert.EndsWith("basic_beat_acc.wav", Music.File);
            // The player manager's MusicPlayingStateChanged delegate must hold exactly one
            // FreeStylePlayerPresenter handler after the import screen has been opened and closed
            // again.
            var handlers = (System.Delegate)DrumsHost.Blank.Get(DrumsScripts.DrumsScene.DrumsSceneGraph.GetPlayerManager(), "MusicPlayingStateChanged");
            Assert.Single(handlers.GetInvocationList(), h => h.Target is DrumsScripts.FreeStylePlayer.FreeStylePlayerPresenter);
        }

        [Fact]
        public void ACataloguePreviewButtonPlaysThatSheetsPreviewAndStopsIt()
        {
            using var session = Session.AtCatalogue();
            session.Run("click Preview_steady_groove", "wait 1");
            Assert.True(Music.Playing);
            Assert.EndsWith("steady_groove_prev.wav", Music.File);
            // The screen shows position 1.0 of a 15.0 s preview after the one-second wait.
            Assert.Contains("music steady_groove_prev.wav 1.0/15.0 s playing", session.Screen());
            // A second click on the same preview button stops the preview.
            session.Run("click Preview_steady_groove", "wait 1");
            Assert.False(Music.Playing);
        }
    }
}
