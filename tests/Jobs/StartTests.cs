/*
 * Checks the game's start: the first-run onboarding and its purchase page, skipping it on a later
 * run, the catalogue's rows, stars and new badge, a duplicate scene graph, and English texts with
 * fallbacks. Tests that need two runs keep one Session.NewDataPath across two sessions and then
 * delete it. Tests that need server answers start their own GameServer. Title, FirstStar and Row
 * find the one active sheet row with a given title and read its fields through Blank.Get.
 */
using System.Linq;
using DrumsScripts.Catalogue;
using DrumsScripts.i18n;
using DrumsServer;
using UnityEngine;
using Xunit;

namespace DrumsTests.Jobs
{
    // Jobs 1, 2, 3 and 25: the start, the onboarding, the catalogue and the English texts.
    public class StartTests
    {
        [Fact]
        public void FirstRunShowsTheOnboardingAndALaterRunGoesStraightToTheCatalogue()
        {
            var dataPath = Session.NewDataPath();
            // The first run finishes the onboarding; the second, on the same data path, must open
            // the catalogue within 5 s without it.
            using (var first = new Session(dataPath))
            {
                first.Run("wait 8");
                Assert.Contains("[OnBoardingScreenBehavior]", first.Screen());
                first.Run(Session.Onboarding);
                Assert.Contains("[CatalogueScreen]", first.Screen());
            }
            using var second = new Session(dataPath);
            second.Run("wait 5");
            var screen = second.Screen();
            Assert.Contains("[CatalogueScreen]", screen);
            Assert.DoesNotContain("[OnBoardingScreenBehavior]", screen);
            System.IO.Directory.Delete(dataPath, true);
        }

        [Fact]
        public void ASecondDrumsSceneGraphIsDroppedWithoutAnException()
        {
            using var session = Session.AtCatalogue();
            var exceptions = new System.Collections.Generic.List<string>();
            // Only entries logged as Exception are collected, so warnings or errors about the
            // duplicate do not fail the test.
            Application.logMessageReceived += (message, trace, type) =>
            {
                if (type == LogType.Exception) exceptions.Add(message);
            };
            // A second graph is added and destroyed at once while the first keeps running; a
            // second later the catalogue must still show.
            var copy = new GameObject("DrumsSceneGraph").AddComponent<DrumsScripts.DrumsScene.DrumsSceneGraph>();
            Object.DestroyImmediate(copy.gameObject);
            session.Run("wait 1");
            Assert.Empty(exceptions);
            Assert.Contains("[CatalogueScreen]", session.Screen());
        }

        [Fact]
        public void OnboardingShowsThePurchasePageOfTheAbSkuBuyStaysUnpaidAndContinueLeavesToTheCatalogue()
        {
            using var server = new GameServer();
            // The monthly price variation sets the price in the purchase page's subtitle.
            server.PriceVariations = new[] { "subscription.monthly.07.19.99" };
            var url = server.Start();
            using var session = new Session(null, options => options.Server = url);
            session.Run("wait 8", "click NextButton", "wait 1", "click NextButton", "wait 1", "click NextButton", "wait 1");
            var purchasePage = session.Screen();
            Assert.Contains("Slide4Subtitle=Free trial, then $19.99 per month", purchasePage);

            // Nine idle seconds on that page bring up the inactivity popup.
            session.Run("wait 9");
            Assert.Contains("[OnBoardingInactivityPopupScreenBehavior]", session.Screen());

            // Buying from the popup returns to the onboarding with no subscription.
            session.Run("click PurchaseButton", "wait 2");
            Assert.Contains("[OnBoardingScreenBehavior]", session.Screen());
            Assert.False(DrumsScripts.ApplicationPackage.ApplicationGraph.GetInAppManager().IsSubscribe());

            // Continue then reaches the catalogue and records the onboarding as completed.
            session.Run("click ContinueButton", "wait 3");
            Assert.Contains("[CatalogueScreen]", session.Screen());
            Assert.True(DrumsScripts.ApplicationPackage.ApplicationGraph.GetOnBoardingManager().HasCompletedOnBoarding());
        }

        [Fact]
        public void CatalogueListsEverySheetWithAStoreRowAfterTheThirdForANonSubscriber()
        {
            using var session = Session.AtCatalogue();
            var screen = session.Screen();
            foreach (var title in new[] { "Basic Beat", "Steady Groove", "Bonus Groove", "Premium Fill" })
            {
                Assert.Contains("title=" + title, screen);
            }
            // Counts active store rows that sit in table cell 3, the fourth row; exactly one may
            // match.
            var rows = Object.FindObjectsOfType<CatalogueRowWrapperViewBehaviour>()
                .Select(row => ((Component)DrumsHost.Blank.Get(row, "_catalogueRowStoreViewBehaviourGameObject")).gameObject)
                .Count(storeRow => storeRow.activeSelf && storeRow.transform.parent.GetComponent<DrumsScripts.Common.TableView.TableViewCell>().cellIndex == 3);
            Assert.Equal(1, rows);
            Assert.Contains("playButtonText=Premium", screen);
            // Every active sheet and store row must lay out its content at a height of 176.
            Assert.All(Object.FindObjectsOfType<CatalogueRowSheetViewBehaviour>().Cast<MonoBehaviour>().Concat(Object.FindObjectsOfType<CatalogueRowStoreViewBehaviour>())
                .Where(row => row.gameObject.activeInHierarchy),
                row => Assert.Equal(176f, ((RectTransform)DrumsHost.Blank.Get(row, "_contentContainerRectTransform")).rect.height));

            // After jumping to row 4, Premium Fill must be in the dump.
            Object.FindObjectsOfType<CatalogueScreen>().Single().TableView.JumpToRow(4);
            Assert.Contains("title=Premium Fill", session.Screen());
        }

        [Fact]
        public void CatalogueRowsShowStarsFromBestScoresAndTheNewBadgeOfADownloadedSheet()
        {
            using var server = new GameServer();
            var url = server.Start();
            var dataPath = Session.NewDataPath();
            using (var first = new Session(dataPath, options => options.Server = url))
            {
                // The same onboarding path that ServerTests uses, with 1 s rather than 3 s after
                // the third Next.
                first.Run("wait 8", "click NextButton", "wait 1", "click NextButton", "wait 1", "click NextButton", "wait 1",
                    "click ContinueButton", "wait 3", "click InHouseAdsScreen.OnBackButtonClicked", "wait 2", "click ContinueButton", "wait 3");
                var scores = DrumsScripts.ApplicationPackage.ApplicationGraph.GetScoreManager();
                // Twelve Good increments on basic_beat Easy, saved with 1f, give Basic Beat a best
                // score for the next run's stars.
                scores.StartScoreMeasure("basic_beat", DrumsScripts.Sheet.SheetDifficulty.Easy);
                for (var i = 0; i < 12; i++)
                {
                    scores.IncrementScore(DrumsScripts.Score.ScoreIncrement.ScoreIncrementGood);
                }
                scores.SaveScores(1f);
            }
            using var second = new Session(dataPath, options => options.Server = url);
            second.Run("wait 6");
            Assert.Contains("[CatalogueScreen]", second.Screen());
            // Server Groove, downloaded, shows the new badge and built-in Basic Beat does not;
            // Steady Groove, never scored, has an empty first star.
            Assert.True(Row("Server Groove", "_badgeNewVisibility").activeSelf);
            Assert.False(Row("Basic Beat", "_badgeNewVisibility").activeSelf);
            Assert.True(FirstStar("Basic Beat") > 0f);
            Assert.Equal(0f, FirstStar("Steady Groove"));
            System.IO.Directory.Delete(dataPath, true);
        }

        private static string Title(CatalogueRowSheetViewBehaviour row)
        {
            return ((UnityEngine.UI.Text)DrumsHost.Blank.Get(row, "_title")).text;
        }

        private static float FirstStar(string title)
        {
            // Single throws unless exactly one active row carries the title.
            var row = Object.FindObjectsOfType<CatalogueRowSheetViewBehaviour>().Single(r => r.gameObject.activeInHierarchy && Title(r) == title);
            // Only the first star's fill is read, which is enough to tell a scored sheet from an
            // unscored one.
            return ((System.Collections.Generic.List<UnityEngine.UI.Image>)DrumsHost.Blank.Get(row, "_stars"))[0].fillAmount;
        }

        private static GameObject Row(string title, string field)
        {
            return (GameObject)DrumsHost.Blank.Get(Object.FindObjectsOfType<CatalogueRowSheetViewBehaviour>()
                .Single(r => r.gameObject.activeInHierarchy && Title(r) == title), field);
        }

        [Fact]
        public void TextsAreEnglishAndAnUnknownKeyOrLanguageFallsBack()
        {
            using var session = new Session();
            session.Run("wait 8");
            Assert.Contains("Label=Next", session.Screen());

            var english = new LocalizationManagerImpl();
            Assert.Equal("Next", english.GetLocalizedValue("carousel_slide_1_button"));
            // An unknown key comes back as the key itself.
            Assert.Equal("no_such_key", english.GetLocalizedValue("no_such_key"));
            // With French as the system language a new manager still returns the English text.
            Application.systemLanguage = SystemLanguage.French;
            Assert.Equal("Next", new LocalizationManagerImpl().GetLocalizedValue("carousel_slide_1_button"));
        }
    }
}
