/*
 * Plays Basic Beat through Session command scripts and checks difficulty selection, scoring,
 * pause, results, note pooling, training and the tutorial. PlayBasicBeat marks the lesson done and
 * clicks Easy, so each test's timings count from that click. Presses turns note indexes into timed
 * press and release commands. Stars and MusicPosition read the result screen and the newest audio
 * engine after Run has advanced time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DrumsScripts.Drums;
using DrumsScripts.DrumsScene;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.InGame;
using DrumsScripts.InGameNote;
using DrumsScripts.Performance;
using DrumsScripts.Result;
using DrumsHost;
using Java.MusicGaming;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DrumsTests.Jobs
{
    /// <summary>
    /// Jobs 4 to 8 on Basic Beat, Easy: eleven notes a second apart from 2 s (kick, snare, ... and a crash at 12 s),
    /// music of 13 s. A game starts 1 s after the difficulty is chosen (start message) plus 2 s of warm-up.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// Drum of each note by index: note i falls at 2 + i s of music, and index 10 is the only
        /// crash.
        /// </summary>
        private static readonly string[] Drums = { "Kick", "Snare", "Kick", "Snare", "Kick", "Snare", "Kick", "Snare", "Kick", "Snare", "Crash1" };

        // Catalogue row Play on Basic Beat past the tutorial, then Easy.
        private static void PlayBasicBeat(Session session)
        {
            // Without this mark the tutorial holds play at each new drum, as the training test
            // below shows.
            DrumsSceneGraph.GetFeatureDiscoveryManager().MarkFeatureAsDiscovered(Feature.FinishTutoLesson);
            session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Basic Beat", "wait 1", "click EasyButton");
        }

        // The presses of notes from..to-1 at their times (the first press wait seconds after Easy), skipped notes left alone.
        private static string[] Presses(float wait, int from, int to, params int[] skipped)
        {
            // With a lead of 4.9 the first press lands 0.1 s before note 0, whose 2 s of music
            // come 5 s after Easy.
            var commands = new List<string> { "wait " + wait };
            for (var i = from; i < to; i++)
            {
                // A skipped note just waits 1 s; a played one presses, releases and then waits
                // 0.9333 s, a little under the second between notes.
                commands.AddRange(skipped.Contains(i) ? new[] { "wait 1" } : new[] { "press Drum" + Drums[i], "release Drum" + Drums[i], "wait 0.9333" });
            }
            return commands.ToArray();
        }

        /// <summary>
        /// Rounding to one decimal turns a nearly full star into 1 and an empty one into 0, so the
        /// arrays compare exactly.
        /// </summary>
        private static float[] Stars()
        {
            // A star's fill stops a frame short of full, as the clip's coroutine leaves it.
            return ((List<Image>)Blank.Get(Object.FindObjectOfType<ResultScreen>(), "_stars")).Select(s => (float)System.Math.Round(s.fillAmount, 1)).ToArray();
        }

        /// <summary>
        /// The newest engine is read as the one playing the current game.
        /// </summary>
        private static double MusicPosition()
        {
            return AudioEngine.Engines.Last().MultiPlayer.Players[0].Position;
        }

        /// <summary>
        /// Medium without an Easy star keeps the difficulty screen, which shows only Easy's score
        /// of 0, and starts no game.
        /// </summary>
        [Fact]
        public void DifficultySelectionShowsTheBestScoresAndKeepsMediumLockedWithoutAnEasyStar()
        {
            using var session = Session.AtCatalogue();
            session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Basic Beat", "wait 1", "click MediumButton", "wait 1");
            var screen = session.Screen();
            Assert.Contains("[DifficultySelectionScreenBehaviour] | title=Basic Beat | sheetStyleText=Rock | scoreEasy=<b>0</b> PTS", screen);
            Assert.Contains("progressEasy=0% perfect notes", screen);
            Assert.DoesNotContain("scoreMedium", screen);
            Assert.DoesNotContain("InGameScreenBehaviour", screen);
        }

        [Fact]
        public void PressingTheRightDrumsInTimeScoresEveryNoteUntilTheMusicEnds()
        {
            using var session = Session.AtCatalogue();
            PlayBasicBeat(session);
            // At 4.8 s after Easy the music is at 1.8 s, so only the notes due at 2 s and 3 s are
            // active.
            session.Run("wait 4.8");
            Assert.Equal(2, Object.FindObjectsOfType<NoteView>().Count(n => n.gameObject.activeInHierarchy));
            session.Run(Presses(0.1f, 0, 5));
            Assert.Contains("comboTitle=x2 | score=<b>60</b> PTS", session.Screen());
            var progress = (Image)Blank.Get(Object.FindObjectOfType<InGameScreenBehaviour>(), "_progressImage");
            // Five presses end near 9.9 s after Easy, about 6.9 s into the 13 s song, which gives
            // a fill of roughly 0.53.
            Assert.InRange(progress.fillAmount, 0.5f, 0.6f);
            Assert.Equal(PerformanceCombo.ComboX2, DrumsSceneGraph.GetPerformanceManager().GetCurrentCombo());
            // A crash where the sixth note wants a snare adds nothing and resets the combo to x1.
            session.Run("press DrumCrash1", "release DrumCrash1");
            Assert.Contains("score=<b>60</b> PTS", session.Screen());
            Assert.Equal(PerformanceCombo.ComboX1, DrumsSceneGraph.GetPerformanceManager().GetCurrentCombo());

            // The last six notes bring the total to 140 and the combo back to x2; the extra 1.5 s
            // lets the 13 s of music end so the result screen appears.
            session.Run(Presses(0, 5, 11));
            session.Run("wait 1.5");
            Assert.Contains("[InGameScreenBehaviour] | comboTitle=x2 | score=<b>140</b> PTS", session.Screen());
            Assert.Contains("[ResultScreen] | title=Basic Beat | subtitle=Easy | bestScore=Best score: 140", session.Screen());
        }

        [Fact]
        public void PauseStopsTheGameAndResumesRestartsOrLeavesToTheCatalogue()
        {
            using var session = Session.AtCatalogue();
            PlayBasicBeat(session);
            // The position is read half a second into the pause and must not move over the next
            // second.
            session.Run("wait 5", "back", "wait 0.5");
            var position = MusicPosition();
            session.Run("wait 1");
            Assert.Contains("[PauseScreen] | title=Basic Beat | subTitle=Easy", session.Screen());
            Assert.Equal(position, MusicPosition());

            // Half a second after resuming the music has still not moved; a second later it has.
            session.Run("click PauseResumeButton", "wait 0.5");
            Assert.DoesNotContain("PauseScreen", session.Screen());
            Assert.Equal(position, MusicPosition());
            session.Run("wait 1");
            Assert.True(MusicPosition() > position);

            session.Run("click PlayPauseButton", "wait 0.5");
            Assert.Contains("PauseScreen", session.Screen());
            session.Run("click PauseRestartButton", "wait 0.5");
            Assert.DoesNotContain("PauseScreen", session.Screen());
            Assert.Equal(0, MusicPosition());

            session.Run("wait 4", "back", "wait 0.5", "click PauseCatalogueButton", "wait 1");
            var screen = session.Screen();
            Assert.Contains("[CatalogueScreen]", screen);
            Assert.DoesNotContain("PauseScreen", screen);
            Assert.False(DrumsSceneGraph.GetPerformanceManager().IsPlaying());
        }

        [Fact]
        public void ResultShowsScoreStarsAndKeepsTheBestScoreWhichUnlocksMedium()
        {
            using var session = Session.AtCatalogue();
            PlayBasicBeat(session);
            // All eleven notes hit from 4.9 s score 200 at 100% with three full stars; the 5 s
            // wait outlasts the song, and best-score in the data path holds the JSON.
            session.Run(Presses(4.9f, 0, 11));
            session.Run("wait 5");
            Assert.Contains("[ResultScreen] | title=Basic Beat | subtitle=Easy | bestScore=Best score: 200 | lastScore=200 | completionPercentage=100% perfect notes", session.Screen());
            Assert.Equal(new[] { 1f, 1f, 1f }, Stars());
            Assert.Equal("{\"basic_beat\":200}", File.ReadAllText(Path.Combine(session.DataPath, "best-score")));

            session.Run("click ResultRestartButton", "wait 1");
            Assert.Contains("scoreEasy=<b>200</b> PTS | scoreMedium=<b>0</b> PTS | scoreHard=<b>0</b> PTS | progressEasy=100% perfect notes", session.Screen());
            session.Run("click EasyButton");
            // Skipping index 5 leaves 10 of 11 notes hit, 90.9% shown as 90%, and 120 points; the
            // best stays 200 on screen and on disk, with two stars.
            session.Run(Presses(4.9f, 0, 11, 5));
            session.Run("wait 5");
            Assert.Contains("bestScore=Best score: 200 | lastScore=120 | completionPercentage=90% perfect notes", session.Screen());
            Assert.Equal(new[] { 1f, 1f, 0f }, Stars());
            Assert.Equal("{\"basic_beat\":200}", File.ReadAllText(Path.Combine(session.DataPath, "best-score")));

            // Next leaves the result, and Medium, now unlocked, starts a game instead of staying
            // on the difficulty screen.
            session.Run("click ResultNextButton", "wait 1");
            Assert.DoesNotContain("[ResultScreen]", session.Screen());
            session.Run("click MediumButton", "wait 1");
            Assert.Contains("score=<b>0</b> PTS | textMessage=Get ready | subTextMessage=Steady Groove", session.Screen());
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, File.ReadAllBytes(Path.Combine(session.DataPath, "difficulty-selected")));
        }

        // 31 kicks 0.05 s apart: the pool's 30 notes are used up and the 31st takes the first one's note within its 2 s.
        [Fact]
        public void ADenseSongReusesAPooledNoteWhileItsLastRemovalIsStillShown()
        {
            using var session = Session.AtCatalogue();
            PlayBasicBeat(session);
            // The music is at 1 s, and the notes built below are timed from 20 s on, past the 13 s
            // song.
            session.Run("wait 4");
            var screen = Object.FindObjectOfType<InGameScreenBehaviour>();
            var notes = Enumerable.Range(0, 31).Select(i => new DrumViewModel(20 + i * 0.05f, DrumId.Kick)).ToList();
            screen.CreateNote(notes[0], PerformanceCombo.ComboX1);
            var reused = Object.FindObjectsOfType<NoteView>().Single(n => n.DrumViewModel == notes[0]);
            // Removing note 0 as Good frees its view while the removal still shows; the thirty
            // notes after it then run through the pool onto that view.
            screen.RemoveNote(notes[0], NoteDisapearanceType.Good, 10);
            notes.Skip(1).ToList().ForEach(note => screen.CreateNote(note, PerformanceCombo.ComboX1));
            Assert.Same(notes[30], reused.DrumViewModel);

            // The y falling over half a second shows that the reused view moves on as a live note.
            var y = reused.transform.position.y;
            session.Run("wait 0.5");
            Assert.True(reused.transform.position.y < y);
            screen.RemoveNote(notes[30], NoteDisapearanceType.Bad, 0);
        }

        [Fact]
        public void TrainingWaitsForTheRightDrumTheTutorialStopsOnEachNewDrumAndGodModePlaysItself()
        {
            using (var session = Session.AtCatalogue())
            {
                // Training without the lesson mark waits at note 0: a wrong snare leaves the music
                // at 2.0 s, to two decimals.
                session.Run("click CatalogueRowSheetViewBehaviour.OnTrainClicked @Basic Beat", "wait 8", "press DrumSnare", "release DrumSnare", "wait 1");
                Assert.Equal(2.0, MusicPosition(), 2);
                // The right kick lets the music pass 2.3 s within half a second, and no score is
                // shown.
                session.Run("press DrumKick", "release DrumKick", "wait 0.5");
                Assert.True(MusicPosition() > 2.3);
                Assert.DoesNotContain("score=", session.Screen());

                session.Run("wait 5", "back", "wait 0.5", "click PauseCatalogueButton", "wait 1");
                // Played without MarkFeatureAsDiscovered, Easy runs the tutorial, which holds the
                // music at the first new drum.
                session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Basic Beat", "wait 1", "click EasyButton", "wait 8");
                Assert.Contains("textMessage=Tap the glowing drum to go on", session.Screen());
                Assert.Equal(2.0, MusicPosition(), 2);
            }
            // God mode hits every note, so without any presses the 22 s run ends on a 200-point
            // result.
            using (var session = Session.AtCatalogue(o => o.GodMode = true))
            {
                PlayBasicBeat(session);
                session.Run("wait 22");
                Assert.Contains("[ResultScreen] | title=Basic Beat | subtitle=Easy | bestScore=Best score: 200 | lastScore=200", session.Screen());
            }
        }
    }
}
