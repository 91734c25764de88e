/*
 * Builds the two onboarding carousel prefabs and registers them in Resources under "IntroCarousel"
 * and "IntroCarouselVariation". Each build starts from a blank OnBoardingScreenBehavior prefab. It
 * gives the screen's scroll snap a ScrollRect with a fresh content object and hooks the snap's
 * transition events to the screen's page-change handlers. It then fills the screen's private
 * slide, description and dot fields through Blank, and wires the buttons to the screen's click
 * handlers.
 */
using System.Collections.Generic;
using System.Linq;
using DrumsScripts.OnBoarding;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsHost
{
    /// <summary>
    /// The onboarding carousel prefabs that the launcher loads from Resources: three slides in the scroll snap's
    /// content, the purchase slide and the free slide that the presenter appends, four descriptions and dots.
    /// </summary>
    public static class Onboarding
    {
        /// <summary>
        /// The count of description groups and pager dots: the three scrolling slides plus the
        /// purchase slide that ends _slides.
        /// </summary>
        public const int Pages = 4;

        public static void Register()
        {
            Resources.Register("IntroCarousel", Build("IntroCarousel"));
            Resources.Register("IntroCarouselVariation", Build("IntroCarouselVariation"));
        }

        private static GameObject Build(string name)
        {
            var screen = Blank.Prefab<OnBoardingScreenBehavior>(name);
            screen.gameObject.AddComponent<Canvas>();

            var snap = screen.ScrollSnap;
            snap.MaskArea = null;
            var scroll = snap.GetComponent<ScrollRect>();
            // The content object is created apart and then parented with worldPositionStays false,
            // so it keeps its local layout under the snap.
            scroll.content = (RectTransform)Blank.NewObject("Content").transform;
            scroll.content.SetParent(snap.transform, false);
            snap.ScrollRect = scroll;
            // The start and end of a page transition call the screen's handlers by method name.
            snap.OnCarouselTransitionStartEvent.AddPersistentListener(screen, nameof(OnBoardingScreenBehavior.OnCarouselPageChangeStart));
            snap.OnCarouselTransitionEndEvent.AddPersistentListener(screen, nameof(OnBoardingScreenBehavior.OnCarouselPageChangeEnd));

            // Range(1, 3) yields Slide1, Slide2 and Slide3, all placed under the scroll content.
            var slides = Enumerable.Range(1, 3).Select(i => Slide("Slide" + i, scroll.content)).ToList();
            // The purchase slide sits under the screen, not the content, and starts inactive. It
            // is still added as the fourth entry of _slides and is also stored as _lastSlide, so
            // the list length matches Pages.
            var lastSlide = Slide("PurchaseSlide", screen.transform);
            lastSlide.gameObject.SetActive(false);
            slides.Add(lastSlide);
            Blank.Set(screen, "_slides", slides);
            Blank.Set(screen, "_lastSlide", lastSlide.gameObject);
            // The free slide is kept only in _freeSlide, outside the list, and also starts
            // inactive.
            var freeSlide = Slide("FreeSlide", screen.transform);
            freeSlide.gameObject.SetActive(false);
            Blank.Set(screen, "_freeSlide", freeSlide);

            screen.DescriptionContainersCanvasGroup = Enumerable.Range(1, Pages)
                .Select(i => Blank.Make<CanvasGroup>("Description" + i, screen)).ToArray();
            screen.Pager.Dots = Enumerable.Range(1, Pages).Select(i => Blank.Make<Image>("Dot" + i, screen.Pager)).ToArray();
            Blank.Make<Text>("Label", screen.NextButton);

            Blank.Wire(screen.NextButton, screen, nameof(OnBoardingScreenBehavior.OnNextButtonClicked));
            Blank.Wire(screen.PurchaseButton, screen, nameof(OnBoardingScreenBehavior.OnPurchaseButtonClicked));
            screen.ContinueButton.AddComponent<CanvasGroup>();
            Blank.Wire(screen.ContinueButton.transform, screen, nameof(OnBoardingScreenBehavior.OnContinueWithLimitedVersionClicked));
            // The premium button is read from a private field, so a value there that is not a
            // GameObject makes this cast throw.
            var premium = (GameObject)Blank.Get(screen, "_btnPremiumVersion");
            Blank.Wire(premium.transform, screen, nameof(OnBoardingScreenBehavior.OnContinueWithFreePremiumVersionClicked));
            return screen.gameObject;
        }

        private static OnBoardingSlide Slide(string name, Transform parent)
        {
            var slide = Blank.Make<OnBoardingSlide>(name, parent);
            // Each slide gets a one-entry sprite list built from a 1x1 texture, so
            // _imagesVariationList is never empty.
            Blank.Set(slide, "_imagesVariationList", new List<Sprite> { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) });
            return slide;
        }
    }
}
