using Xunit;

namespace DrumsTests.Jobs
{
    /// <summary>
    /// The host as a player uses it: a command that cannot be played, and a typed swipe.
    /// </summary>
    public class HostTests
    {
        [Fact]
        public void ACommandThatCannotBePlayedPrintsOneLineAndTheGameGoesOn()
        {
            using var session = new Session();
            Assert.StartsWith("failed: click EasyButton: ", session.Run("click EasyButton"));
            Assert.StartsWith("failed: press PackPercu: ", session.Run("press PackPercu"));
            session.Run("wait 8");
            Assert.Equal("no public handler: OnBoardingScreenBehavior.Awake\n", session.Run("click OnBoardingScreenBehavior.Awake"));
            Assert.Contains("[OnBoardingScreenBehavior]", session.Screen());
        }

        [Fact]
        public void ATypedSwipeTurnsTheOnboardingPagesThroughTheGamesSwipeRecognizer()
        {
            using var session = new Session();
            session.Run("wait 8", "swipe left", "wait 1", "swipe left", "wait 1");
            Assert.Contains("Label=Continue", session.Screen());
            session.Run("swipe right", "wait 1");
            Assert.Contains("Label=Next", session.Screen());
        }
    }
}
