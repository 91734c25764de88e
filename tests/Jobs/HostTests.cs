/*
 * Checks how the host's command runner reports commands it cannot carry out, and how a typed swipe
 * turns the onboarding pages. Session.Run returns the printed output, which is compared with the
 * expected text, and the screen dump confirms the game stays on the same screen after each
 * failure.
 */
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
            using (var session = new Session())
            {
                // Each failure line starts with the command text, so it can be matched to the
                // command that failed.
                Assert.StartsWith("failed: click EasyButton: ", session.Run("click EasyButton"));
                Assert.StartsWith("failed: press PackPercu: ", session.Run("press PackPercu"));
                session.Run("wait 8");
                // A handler that is not public, or a screen that is not shown, gets its own
                // one-line message instead of the failed: prefix.
                Assert.Equal("no public handler: OnBoardingScreenBehavior.Awake\n", session.Run("click OnBoardingScreenBehavior.Awake"));
                Assert.Equal("not shown: ResultScreen\n", session.Run("click ResultScreen.OnGoToCatalogueClicked"));
                Assert.Contains("[OnBoardingScreenBehavior]", session.Screen());
            }
            using var demo = new Session(configure: o => o.Demo = "audio");
            var output = demo.Run("wait 0.5", "click AudioDemoScreen.OnSamplerStartSampleAButtonClicked");
            Assert.StartsWith("failed: click AudioDemoScreen.OnSamplerStartSampleAButtonClicked: ", output);
            // A handler that throws in the demo must still print exactly one non-empty line.
            Assert.Single(output.Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
            Assert.Contains("[AudioDemoScreen]", demo.Screen());
        }

        [Fact]
        public void ATypedSwipeTurnsTheOnboardingPagesThroughTheGamesSwipeRecognizer()
        {
            using var session = new Session();
            // Two left swipes reach the page whose button is labelled Continue, and one right
            // swipe goes back to a page labelled Next.
            session.Run("wait 8", "swipe left", "wait 1", "swipe left", "wait 1");
            Assert.Contains("Label=Continue", session.Screen());
            session.Run("swipe right", "wait 1");
            Assert.Contains("Label=Next", session.Screen());
        }
    }
}
