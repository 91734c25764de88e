using DrumsScripts.Score;
using DrumsScripts.Sheet;
using Xunit;

namespace DrumsTests.Rules
{
    public class ScoreTests
    {
        [Fact]
        public void ComboRisesEveryFifthGoodResetsOnBadAndTheBestScoreIsKept()
        {
            using var world = new World();
            var manager = new ScoreManagerImpl(new ScoreRepositoryFileImpl());
            manager.StartScoreMeasure("basic_beat", SheetDifficulty.Easy);
            for (var i = 0; i < 4; i++)
            {
                manager.IncrementScore(ScoreIncrement.ScoreIncrementGood);
            }
            var result = manager.IncrementScore(ScoreIncrement.ScoreIncrementGood);
            Assert.Equal(ComboState.ScoreComboX2, manager.GetCurrentScoreCombo());
            Assert.True(result.HasComboChanged());
            manager.IncrementScore(ScoreIncrement.ScoreIncrementBad);
            Assert.Equal(ComboState.ScoreComboX1, manager.GetCurrentScoreCombo());
            var score = manager.GetCurrentScore();
            Assert.True(score > 0);
            manager.SaveScores(0.5f);

            var reloaded = new ScoreManagerImpl(new ScoreRepositoryFileImpl());
            Assert.Equal(score, reloaded.GetBestScoreForSheetId("basic_beat", SheetDifficulty.Easy));
            Assert.Equal(0.5f, reloaded.GetBestPerfectNotePercentForSheetId("basic_beat", SheetDifficulty.Easy));
        }
    }
}
