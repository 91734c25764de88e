/*
 * Checks the play rules from note timing to unlocks: how a press is judged and what the end result
 * reports, how the combo grows and caps, when medium and hard unlock, how raw sheet text parses
 * into drum steps, and which sheet comes next. Tests build sheets with MakeSheet and keep best
 * scores in the in-memory Scores repository, which the score manager reads and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DrumsScripts.Audio;
using DrumsScripts.Drums;
using DrumsScripts.Event;
using DrumsScripts.Performance;
using DrumsScripts.Rating;
using DrumsScripts.Sample;
using DrumsScripts.Score;
using DrumsScripts.Sheet;
using DrumsScripts.Sheet.Parser;
using DrumsScripts.Store;
using DrumsScripts.TimePackage;
using DrumsScripts.Training;
using Xunit;

namespace DrumsTests.Rules
{
    public class PlayRulesTests
    {
        /// <summary>
        /// Best scores live in a dictionary; the tests key easy scores by the bare sheet id and
        /// medium ones by the id followed by medium.
        /// </summary>
        private class Scores : ScoreRepository
        {
            public Dictionary<string, int> Best = new Dictionary<string, int>();

            public Dictionary<string, int> ReadBestScores() => Best;
            /// <summary>
            /// The dictionary is copied on write, so later changes by the caller do not reach the
            /// stored scores.
            /// </summary>
            public void WriteBestScores(Dictionary<string, int> scores) => Best = new Dictionary<string, int>(scores);
            public Dictionary<string, float> ReadPerfectNotesPercents() => new Dictionary<string, float>();
            public void WritePerfectNotesPercents(Dictionary<string, float> percents) { }
        }

        // A sheet with the given number of notes a second apart from 2 s, at every difficulty.
        private static Sheet MakeSheet(string id, int notes, SheetType type = SheetType.Free)
        {
            // Example: 3 notes give kick at 2 s, snare at 3 s and kick at 4 s, with a sheet length
            // of 4.5 s.
            var steps = Enumerable.Range(0, notes).Select(i => new SheetStep(2 + i, i % 2 == 0 ? DrumId.Kick : DrumId.Snare)).ToList();
            return new Sheet(id, steps, steps, steps, notes + 1.5f, id, "Rock", type, SamplePackId.SamplePackIdRock, id + "_acc", id + "_prev");
        }

        [Fact]
        public void APressWithinHalfTheValidationTimeIsGoodLaterIsBadAndTheEndReportsScoreAccuracyAndStars()
        {
            var time = new TimeManagerImpl();
            var player = Fake<PlayerManager>.Make();
            var manager = new PerformanceManagerImpl(time, player.It, new ScoreManagerImpl(new Scores()), Fake<EventManager>.Make().It,
                Fake<InAppManager>.Make().It, Fake<RatingManager>.Make().It, Fake<SampleManager>.Make().It);
            EndPerformanceResult end = null;
            manager.OnSheetEnded += result => end = result;
            manager.LoadPerformance(MakeSheet("s", 3), SheetDifficulty.Easy, -2f, 0.4f, GameMode.NormalGame);
            manager.Play();

            time.SetTime(2.19, 0.03);
            // A press 0.19 s after its note is Good.
            Assert.Equal(PerformanceAction.Good, manager.OnDrumClicked(2f).GetPerformanceAction());
            time.SetTime(3.21, 0.03);
            // A press 0.21 s after its note is Bad, so the boundary the test pins lies between
            // 0.19 and 0.21 s.
            Assert.Equal(PerformanceAction.Bad, manager.OnDrumClicked(3f).GetPerformanceAction());
            Assert.Equal(PerformanceAction.Bad, manager.OnNoteMissed().GetPerformanceAction());
            ((Action)player.Events["MusicEndOfFileReached"])();

            // One Good out of three notes gives a score of 10, a completion of 1/3 and 1.1 stars;
            // the empty repository makes it a new best.
            Assert.Equal(10, end.GetScore());
            Assert.Equal(1f / 3, end.GetCompletionPercentage(), 3);
            Assert.Equal(1.1f, end.GetNbStars(), 3);
            Assert.True(end.GetHasBeatenBestScore());
            Assert.False(manager.IsPlaying());
        }

        [Fact]
        public void ComboStopsAtX5AndTheMaxScoreIsTheScoreOfEveryNoteGood()
        {
            var scores = new ScoreManagerImpl(new Scores());
            var sheet = MakeSheet("s", 30);
            scores.StartScoreMeasure("s", SheetDifficulty.Easy);
            var combos = Enumerable.Range(0, 30).Select(_ => scores.IncrementScore(ScoreIncrement.ScoreIncrementGood).GetCurrentCombo()).ToList();

            // The 20th Good in a row reaches X5 after the 19th reached X4, and the combo stays at
            // X5 from then on.
            Assert.Equal(ComboState.ScoreComboX5, combos[19]);
            Assert.Equal(ComboState.ScoreComboX4, combos[18]);
            Assert.All(combos.Skip(19), c => Assert.Equal(ComboState.ScoreComboX5, c));
            Assert.Equal(1040, scores.GetCurrentScore());
            // Thirty Goods score 1040, the same as the maximum computed for the 30-note sheet.
            Assert.Equal(1040, ScoreManagerImpl.ComputeMaxScoreForSheet(sheet, SheetDifficulty.Easy));
        }

        [Fact]
        public void MediumAndHardUnlockWithTheFirstEasyStarOfAnySheet()
        {
            var repository = new Scores();
            var sheets = new List<Sheet> { MakeSheet("a", 11), MakeSheet("b", 11) };
            repository.Best["bmedium"] = 200;
            var strategy = new SheetDifficultyUnlockStrategyImpl(new ScoreManagerImpl(repository));
            Assert.False(strategy.IsSheetDifficultyLocked(SheetDifficulty.Easy, sheets));
            // A medium best score alone does not unlock medium; the unlock rests on an easy star.
            Assert.True(strategy.IsSheetDifficultyLocked(SheetDifficulty.Medium, sheets));

            repository.Best["b"] = 50;
            // An easy best of 50 on an 11-note sheet earns no star, so hard stays locked.
            Assert.True(new SheetDifficultyUnlockStrategyImpl(new ScoreManagerImpl(repository)).IsSheetDifficultyLocked(SheetDifficulty.Hard, sheets));
            repository.Best["b"] = 60;
            strategy = new SheetDifficultyUnlockStrategyImpl(new ScoreManagerImpl(repository));
            Assert.False(strategy.IsSheetDifficultyLocked(SheetDifficulty.Medium, sheets));
            // An easy best of 60 earns the star, and one sheet with a star unlocks both medium and
            // hard.
            Assert.False(strategy.IsSheetDifficultyLocked(SheetDifficulty.Hard, sheets));
        }

        [Fact]
        public void SheetNotesParseToDrumsAndTimesAndRefuseUnknownNotesShortFilesAndUnknownTypes()
        {
            // The first line gives the note count, then each line gives a note number and a time;
            // 039 parses to Kick at 2.5 s and 036 to Crash1 at 13.025 s.
            var notes = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(Encoding.ASCII.GetBytes("00002\n039 002.5000\n036 013.0250\n"))
                .GetTracks()[0].GetNotes();
            var steps = SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(notes);
            Assert.Equal(new[] { DrumId.Kick, DrumId.Crash1 }, steps.Select(s => s.GetDrumIds()));
            Assert.Equal(new[] { 2.5f, 13.025f }, steps.Select(s => s.GetTime()));

            var unknown = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(Encoding.ASCII.GetBytes("00001\n050 002.0000\n"));
            // Note 050 maps to no drum, so step generation throws.
            Assert.Throws<Exception>(() => SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(unknown.GetTracks()[0].GetNotes()));
            // The header promises 3 notes but only one line follows, so the parser runs past its
            // lines.
            Assert.Throws<IndexOutOfRangeException>(() => RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(Encoding.ASCII.GetBytes("00003\n039 002.0000\n")));
            Assert.Throws<ArgumentException>(() => SheetTypeUtils.GetSheetTypeForStringType("Gold"));

            // Every bundled sheet file must yield one step per line after the header.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Sheets"), "*.txt", SearchOption.AllDirectories))
            {
                var lines = File.ReadAllLines(file);
                var parsed = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(File.ReadAllBytes(file)).GetTracks()[0].GetNotes();
                Assert.Equal(lines.Length - 1, SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(parsed).Count);
            }
        }

        [Fact]
        public void TheNextSheetSkipsVipSheetsForNonSubscribersAndWrapsAround()
        {
            var sheets = new List<Sheet> { MakeSheet("a", 3), MakeSheet("b", 3, SheetType.Vip), MakeSheet("c", 3, SheetType.Rewarded) };
            var subscribed = false;
            var repository = Fake<SheetRepository>.Make((m, a) => m == "GetAllSheets" ? sheets : null);
            var inApp = Fake<InAppManager>.Make((m, a) => m == "IsSubscribe" ? subscribed : null);
            var manager = new SheetManagerImpl(repository.It, inApp.It, Fake<SheetDifficultyUnlockStrategy>.Make().It);

            // Without a subscription, the VIP sheet after a is skipped for c, and after the last
            // sheet the search wraps to a.
            Assert.Equal("c", manager.GetNextSheetPlayable(sheets[0]).GetId());
            Assert.Equal("a", manager.GetNextSheetPlayable(sheets[2]).GetId());
            // The rewarded sheet needs a video only while the player is not subscribed.
            Assert.True(manager.IsSheetRequieringRewardVideo(sheets[2]));
            subscribed = true;
            Assert.Equal("b", manager.GetNextSheetPlayable(sheets[0]).GetId());
            Assert.False(manager.IsSheetRequieringRewardVideo(sheets[2]));
        }
    }
}
