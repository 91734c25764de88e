/*
 * Drives the on-boarding carousel inside a Session that first runs for 8 seconds. The tests cover
 * page moves asked during a move or from the end-of-move event, a carousel disabled mid-move, and
 * a swipe with a second finger. Each check reads the page index, the content x position and the
 * animation flag once the moves settle, with page targets from PageX.
 */
using UnityEngine;
using Xunit;

namespace DrumsTests.Rules
{
    public class OnBoardingRulesTests
    {
        // The carousel's content x that shows a page: pages sit one child apart from page 0's x.
        private static float PageX(OnBoardingScrollSnap snap, float start, int page)
        {
            // Example: with start 0 and page 2's child at anchored x 2160, the content sits at x
            // -2160.
            return start - ((RectTransform)snap.GetChildObjectAtIndex(page).transform).anchoredPosition.x;
        }

        [Fact]
        public void APageMoveAskedDuringAMoveOrByTheEndEventSlidesToItsPage()
        {
            using var session = new Session();
            session.Run("wait 8");
            var snap = Object.FindObjectOfType<OnBoardingScrollSnap>();
            var start = snap.ScrollRect.content.localPosition.x;

            snap.TransitionToNextScreen();
            session.Run("wait 0.1");
            // This move is asked 0.1 seconds into the first one and is not dropped: the carousel
            // ends on page 2, not page 1.
            snap.TransitionToNextScreen();
            session.Run("wait 1");
            Assert.Equal((2, PageX(snap, start, 2), false), (snap.CurrentPageIndex, snap.ScrollRect.content.localPosition.x, snap.IsAnimating()));

            // An auto-advance: each settled page asks for the previous one, down to page 0.
            snap.OnCarouselTransitionEndEvent.AddPersistentListener(snap, nameof(OnBoardingScrollSnap.TransitionToPreviousScreen));
            snap.TransitionToPreviousScreen();
            session.Run("wait 2");
            // From page 2 the chain steps down page by page and stops at page 0, back at the start
            // position.
            Assert.Equal((0, start, false), (snap.CurrentPageIndex, snap.ScrollRect.content.localPosition.x, snap.IsAnimating()));
        }

        [Fact]
        public void ACarouselDisabledDuringAPageMoveEndsItWhenEnabledAgainAndTurnsOn()
        {
            using var session = new Session();
            session.Run("wait 8");
            var snap = Object.FindObjectOfType<OnBoardingScrollSnap>();
            var start = snap.ScrollRect.content.localPosition.x;

            session.Run("click NextButton", "wait 0.1");
            snap.gameObject.SetActive(false);
            session.Run("wait 0.5");
            // The move was cut off while disabled; once enabled again, it completes to page 1.
            snap.gameObject.SetActive(true);
            session.Run("wait 1");
            Assert.Equal((1, PageX(snap, start, 1), false), (snap.CurrentPageIndex, snap.ScrollRect.content.localPosition.x, snap.IsAnimating()));
            // The next click goes through as a normal move, and the run answers with an empty
            // string.
            Assert.Equal("", session.Run("click NextButton", "wait 1"));
            Assert.Equal((2, PageX(snap, start, 2)), (snap.CurrentPageIndex, snap.ScrollRect.content.localPosition.x));
        }

        [Fact]
        public void ASecondFingerLiftedDuringASwipeDoesNotCancelIt()
        {
            using var session = new Session();
            session.Run("wait 8");
            // Both fingers touch down, finger 1 lifts, then finger 0 moves 200 px left.
            var frames = new[]
            {
                new[] { new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(540, 960) }, new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(300, 960) } },
                new[] { new Touch { fingerId = 1, phase = TouchPhase.Ended, position = new Vector2(300, 960) } },
                new[] { new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(340, 960) } }
            };
            foreach (var touches in frames)
            {
                Input.QueueTouches(touches);
                // Each touch set is fed for exactly one frame.
                EngineLoop.Step(DrumsHost.Game.FrameTime);
            }
            session.Run("wait 1");
            Assert.Equal(1, Object.FindObjectOfType<OnBoardingScrollSnap>().CurrentPageIndex);
        }
    }
}
