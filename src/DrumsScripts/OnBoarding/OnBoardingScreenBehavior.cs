/*
 * Drives the onboarding carousel screen. Awake gathers the app services, builds an
 * OnBoardingPresenter with this object as its view, and hooks up swipe input; button clicks and
 * page settles are then passed to that presenter. When a page move starts, the buttons are
 * disabled and a coroutine swaps the button set and cross-fades the description panels. When it
 * ends, the presenter is notified, every slide is paused, the new slide plays, and the pager dots
 * and the set of active slides follow. The presenter calls back through the public view methods to
 * append the purchase or free-premium slide, set slide content and advance pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.OnBoardingInactivityPopup;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.OnBoarding
{
    public class OnBoardingScreenBehavior : MonoBehaviour, OnBoardingView
    {
        public OnBoardingScrollSnap ScrollSnap;
        public OnBoardingSwipeRecognizer SwipeRecognizer;
        public OnBoardingPager Pager;
        [SerializeField] private GameObject _lastSlide;
        /// <summary>
        /// Set once AddFourthPage appends the purchase slide. Together with IsLastSlide it marks
        /// the final page as the purchase page, which decides the button layout and which extra
        /// panels fade in DescriptionTransitionRoutine.
        /// </summary>
        private bool _didAppendLastSlide;

        [SerializeField] private OnBoardingSlide _freeSlide;
        [SerializeField] private GameObject _btnPremiumVersion;
        [SerializeField] private CanvasGroup _descriptionPremiumVersion;

        /// <summary>
        /// Set once AddFreePremiumVersionPage appends the free slide, so that the final page shows
        /// only the premium-version button.
        /// </summary>
        private bool _didAppendFreePremiumVersionSlide;

        public Button NextButton;
        public Button PurchaseButton;

        public Text Slide4Title;
        public Text Slide4Subtitle;

        public GameObject ContinueButton;

        public CanvasGroup[] DescriptionContainersCanvasGroup;
        /// <summary>
        /// The description panel currently faded in. DescriptionTransitionRoutine fades it out,
        /// then replaces it with the incoming panel, so it always points at the last panel shown.
        /// </summary>
        private CanvasGroup _currentlyDisplayedDescriptionCanvasGroup;
        [SerializeField] private CanvasGroup _privacyPoliciesContainerIos;
        [SerializeField] private TextMeshProUGUI _privacyPoliciesTextIos;
        [SerializeField] private CanvasGroup _privacyPoliciesContainerAndroid;
        [SerializeField] private TextMeshProUGUI _privacyPoliciesTextAndroid;
        /// <summary>
        /// Chosen in Awake from the iOS or Android container by device runtime type, and used for
        /// every later show, hide and fade of the store terms.
        /// </summary>
        private CanvasGroup _privacyPoliciesContainer;
        /// <summary>
        /// Slides that receive content-type and play/pause calls. Awake may swap the last entry for
        /// the free slide.
        /// </summary>
        [SerializeField] private List<OnBoardingSlide> _slides;

        private OnBoardingPresenter _onBoardingPresenter;

        /// <summary>
        /// True while moving away from the appended purchase slide, meaning the scroll snap's
        /// previous index is its last child. Used only to fade out the terms and the continue
        /// button with the old description.
        /// </summary>
        private bool IsLeavingPurchasePage
        {
            get
            {
                return _didAppendLastSlide && IsLastSlide(ScrollSnap.PreviousPageIndex);
            }
        }

        private void Awake()
        {
            DrumsScripts.Event.EventManager eventManager = DrumsScripts.ApplicationPackage.ApplicationGraph.GetEventManager();
            DrumsScripts.Store.InAppManager inAppManager = DrumsScripts.DrumsScene.DrumsSceneGraph.GetInAppManager();
            OnBoardingManager onBoardingManager = DrumsScripts.ApplicationPackage.ApplicationGraph.GetOnBoardingManager();
            DrumsScripts.ApplicationPackage.ApplicationStatusHolder appStatus = DrumsScripts.DrumsScene.DrumsSceneGraph.GetApplicationStatusHolder();
            DrumsScripts.Screen.ScreenManager screenManager = DrumsScripts.DrumsScene.DrumsSceneGraph.GetScreenManager();
            DrumsScripts.Config.ConfigStorage config = ApplicationPackage.ApplicationGraph.GetConfigStorage();
            DrumsScripts.DrumsScene.DrumsSceneLauncher drumsSceneLauncher = DrumsScripts.DrumsScene.DrumsSceneGraph.GetDrumsSceneLauncher();
            DrumsScripts.i18n.LocalizationManager localizationManager = DrumsScripts.ApplicationPackage.ApplicationGraph.GetLocalizationManager();
            DrumsScripts.Notification.LocalNotificationAppFocusTrigger localNotificationAppFocusTrigger =
                DrumsScripts.ApplicationPackage.ApplicationGraph.GetLocalNotificationAppFocusTrigger();
            DrumsScripts.InHouseAds.InHouseAdsManager inHouseAdsManager = DrumsScripts.DrumsScene.DrumsSceneGraph.GetInHouseAdsManager();
            OnBoardingInactivityPopupManager onBoardingInactivityPopupManager =
                DrumsScripts.DrumsScene.DrumsSceneGraph.GetOnBoardingInactivityPopupManager();
            DrumsScripts.ApplicationFocus.ApplicationFocusManager applicationFocusManager = DrumsScripts.ApplicationPackage.ApplicationGraph.GetApplicationFocusManager();
            
            // The presenter gets this behaviour as its view, so it can call back into the public
            // view methods below.
            _onBoardingPresenter = new OnBoardingPresenter(this, eventManager, inAppManager, onBoardingManager, screenManager,
                appStatus, config, drumsSceneLauncher, localizationManager, localNotificationAppFocusTrigger, inHouseAdsManager,
                onBoardingInactivityPopupManager, applicationFocusManager);

            // Page 0's description is treated as already visible, so the first fade-out targets
            // it.
            _currentlyDisplayedDescriptionCanvasGroup = DescriptionContainersCanvasGroup[0];

            // Swipes are handled in OnSwipeDetected. OnDisable stops the input coroutine and drops
            // this subscription.
            SwipeRecognizer.StartInputCoroutine();
            SwipeRecognizer.SwipeDetected += OnSwipeDetected;

            if (DrumsScripts.ApplicationPackage.ApplicationGraph.GetDeviceManager().GetRuntimeType() == DrumsScripts.Devices.RuntimeType.Android)
            {
                _privacyPoliciesContainer = _privacyPoliciesContainerAndroid;
            } else
            {
                _privacyPoliciesContainer = _privacyPoliciesContainerIos;
            }

            // When the user config value is true, the last slide in the list is replaced by the
            // free slide, so SetSlideDisplayType and the pause calls reach the free slide instead.
            if (config.GetUserConfig().Value)
            {
                _slides.RemoveAt(_slides.Count - 1);
                _slides.Add(_freeSlide);
            }
            
            // Page 0 is never entered through DescriptionTransitionRoutine, so its Next label is
            // set here.
            NextButton.GetComponentInChildren<Text>().text = GetNextButtonTextForPageIndex(0);
            
            _privacyPoliciesTextAndroid.text = DrumsScripts.ApplicationPackage.ApplicationGraph.GetLocalizationManager()
                .GetLocalizedValue("store_android_terms_of_user");
        }

        public void StartOnBoardingWithSlideInfos(string inAppToDisplay)
        {
            // Rejects a null in-app identifier before the presenter starts the flow.
            Precondition.CheckNotNull(inAppToDisplay);
            _onBoardingPresenter.StartOnBoarding(inAppToDisplay);
        }

        private void OnDestroy()
        {
            _onBoardingPresenter.Destroy();
        }

        private void OnDisable()
        {
            SwipeRecognizer.StopInputCoroutine();
            SwipeRecognizer.SwipeDetected -= OnSwipeDetected;
        }

        [UsedImplicitly]
        public void OnNextButtonClicked() {
            _onBoardingPresenter.OnNextButtonClicked();
        }

        [UsedImplicitly]
        public void OnContinueWithLimitedVersionClicked()
        {
            _onBoardingPresenter.OnContinueWithLimitedVersionClicked();
        }

        [UsedImplicitly]
        public void OnContinueWithFreePremiumVersionClicked()
        {
            _onBoardingPresenter.OnContinueWithFreePremiumVersionClicked();
        }
        
        [UsedImplicitly]
        public void OnPurchaseButtonClicked()
        {
            _onBoardingPresenter.OnPurchaseButtonClicked();
        }

        [UsedImplicitly]
        public void OnCarouselPageChangeStart()
        {
            // Both buttons stay disabled until OnCarouselPageChangeEnd, so no click lands
            // mid-transition.
            NextButton.interactable = false;
            PurchaseButton.interactable = false;

            // When a move settles back on the same page, the scroll snap makes PreviousPageIndex
            // equal CurrentPageIndex, and no fade runs.
            if (ScrollSnap.PreviousPageIndex != ScrollSnap.CurrentPageIndex)
            {
                StartCoroutine(DescriptionTransitionRoutine(ScrollSnap.CurrentPageIndex));
            }
        }

        [UsedImplicitly]
        public void OnCarouselPageChangeEnd()
        {
            int newPageIndex = ScrollSnap.CurrentPageIndex;
            bool pageDidChange = ScrollSnap.PreviousPageIndex != newPageIndex;
            // The presenter hears about every settle, with a flag telling whether the page
            // actually changed.
            _onBoardingPresenter.OnPageChanged(newPageIndex, pageDidChange);
            NextButton.interactable = true;
            PurchaseButton.interactable = true;

            if (pageDidChange)
            {
                // Every slide is paused first and only the new one is then played, so at most one
                // slide's video runs.
                OnNewSlideWillAppear();
                
                OnBoardingSlide newSlide = ScrollSnap.GetChildObjectAtIndex(newPageIndex).GetComponent<OnBoardingSlide>();
                newSlide.OnSlideWillAppear();
                
                Pager.OnPageIndexChanged(newPageIndex);
                UpdateSlideActiveStateForPageIndex(newPageIndex);
            }
        }

        /// <summary>
        /// Moves the pager dots and the active-slide window to a page, without fading descriptions
        /// or playing slides.
        /// </summary>
        public void UpdateDescriptionPage(int pageIndex)
        {
            Pager.OnPageIndexChanged(pageIndex);
            UpdateSlideActiveStateForPageIndex(pageIndex);
        }

        public void SetSlideDisplayType(OnBoardingSlideContentType contentType)
        {
            foreach (OnBoardingSlide slide in _slides)
            {
                slide.DisplayContent(contentType);
            }
        }

        public void Show()
        {
            // Only the first slide is started here; later slides are started by
            // OnCarouselPageChangeEnd.
            _slides[0].OnSlideWillAppear();
        }

        public void DisplayInAppInfos(string title, string subtitle)
        {
            Slide4Title.text = title;
            Slide4Subtitle.text = subtitle;
        }

        public void AddFourthPage()
        {
            _didAppendLastSlide = true;
            // AddChild re-reads and re-lays out the children, so ChildObjects grows by one and
            // IsLastSlide now refers to this slide.
            ScrollSnap.AddChild(_lastSlide, true);
        }

        public void AddFreePremiumVersionPage()
        {
            _didAppendFreePremiumVersionSlide = true;
            ScrollSnap.AddChild(_freeSlide.gameObject, true);
        }

        public void Leave()
        {
            Destroy(gameObject);
        }

        public void TransitionToNextPage()
        {
            ScrollSnap.TransitionToNextScreen();
        }

        /// <summary>
        /// Pauses slides by walking _slides for as many entries as the scroll snap has children.
        /// </summary>
        private void OnNewSlideWillAppear()
        {
            int childrenCount = ScrollSnap.ChildObjects.Length;
            for (int index = 0; index < childrenCount; index++)
            {
                OnBoardingSlide slide = _slides[index].GetComponent<OnBoardingSlide>();
                slide.OnSlideWillDisappear();
            }
        }
        
        /// <summary>
        /// Swipes are ignored while a page animation runs. Otherwise CancelDrag makes the scroll
        /// snap's OnEndDrag skip its own snapping, so the swipe alone decides the move: a left
        /// swipe goes to the next page, any other to the previous one.
        /// </summary>
        private void OnSwipeDetected(bool leftDirection)
        {
            if (ScrollSnap.IsAnimating())
            {
                return;
            }
            
            ScrollSnap.CancelDrag();
            
            if (leftDirection)
            {
                ScrollSnap.TransitionToNextScreen();
            } else
            {
                ScrollSnap.TransitionToPreviousScreen();
            }
        }

        /// <summary>
        /// Switches the button set at once, then fades the current description out over 0.1 s and
        /// the new one in over 0.1 s. At 60 frames per second (deltaTime near 0.0167), alpha steps
        /// 1, 0.83, 0.67 and so on, so each half lasts about seven frames.
        /// </summary>
        private IEnumerator DescriptionTransitionRoutine(int newPageIndex)
        {
            float time = 0f;
            float fadeOutValue = 1f;
            float fadeInValue = 0f;
            bool isLastSlide = IsLastSlide(newPageIndex);
            
            CanvasGroup newDescriptionCanvasGroup;
            // On the last page the presenter decides whether the free-premium description replaces
            // the indexed panel. On any other page, DescriptionContainersCanvasGroup must hold an
            // entry for newPageIndex.
            if (isLastSlide && _onBoardingPresenter.DisplayFreePremiumVersion())
            {
                newDescriptionCanvasGroup = _descriptionPremiumVersion;
            } else
            {
                newDescriptionCanvasGroup = DescriptionContainersCanvasGroup[newPageIndex];
            }

            bool isGoingToFreePremiumVersion = _didAppendFreePremiumVersionSlide && isLastSlide;
            bool isGoingToPurchaseSlide = _didAppendLastSlide && isLastSlide;

            // The purchase page shows the terms, purchase and continue buttons. The free-premium
            // page shows only the premium button. Every other page shows the Next button with a
            // per-page label.
            if (isGoingToPurchaseSlide)
            {
                NextButton.gameObject.SetActive(false);
                _privacyPoliciesContainer.gameObject.SetActive(true);
                PurchaseButton.gameObject.SetActive(true);
                ContinueButton.gameObject.SetActive(true);
                _btnPremiumVersion.gameObject.SetActive(false);
            } else if (isGoingToFreePremiumVersion)
            {
                NextButton.gameObject.SetActive(false);
                _privacyPoliciesContainer.gameObject.SetActive(false);
                PurchaseButton.gameObject.SetActive(false);
                ContinueButton.gameObject.SetActive(false);
                _btnPremiumVersion.gameObject.SetActive(true);
            } else
            {
                NextButton.gameObject.SetActive(true);
                // GetNextButtonTextForPageIndex throws for indices above 2, so this branch must
                // only run for pages 0 to 2.
                NextButton.GetComponentInChildren<Text>().text = GetNextButtonTextForPageIndex(newPageIndex);
                PurchaseButton.gameObject.SetActive(false);
                _btnPremiumVersion.gameObject.SetActive(false);
            }
            
            float transitionDuration = 0.1f;
            while (fadeOutValue > 0f)
            {
                // Lerp already clamps its factor to 0..1; Max keeps the exit test exact once time
                // passes the duration.
                fadeOutValue = Mathf.Max(Mathf.Lerp(1f, 0f, time / transitionDuration), 0f);
                _currentlyDisplayedDescriptionCanvasGroup.alpha = fadeOutValue;

                // The terms and the continue button fade with the description only when leaving
                // the purchase page.
                if (IsLeavingPurchasePage)
                {
                    _privacyPoliciesContainer.alpha = fadeOutValue;
                    ContinueButton.gameObject.GetComponent<CanvasGroup>().alpha = fadeOutValue;
                }
                
                time += Time.deltaTime;
                yield return null;
            }
            
            time = 0f;
            while (fadeInValue < 1f)
            {
                fadeInValue = Mathf.Min(Mathf.Lerp(0f, 1f, time / transitionDuration), 1f);
                newDescriptionCanvasGroup.alpha = fadeInValue;

                // The same fade-in runs for the purchase and free-premium pages. On the
                // free-premium page these objects were deactivated above, so only their alpha
                // changes.
                if (isGoingToPurchaseSlide || isGoingToFreePremiumVersion)
                {
                    _privacyPoliciesContainer.alpha = fadeInValue;
                    ContinueButton.gameObject.GetComponent<CanvasGroup>().alpha = fadeInValue;
                }
                
                time += Time.deltaTime;
                yield return null;
            }
            
            // They are hidden only after the fade-in finishes, which lets the fade-out when
            // leaving the purchase page play fully.
            if (!isGoingToPurchaseSlide)
            {
                _privacyPoliciesContainer.gameObject.SetActive(false);
                ContinueButton.gameObject.SetActive(false);
            }
            
            // Remembered so that the next transition fades this panel out.
            _currentlyDisplayedDescriptionCanvasGroup = newDescriptionCanvasGroup;
        }

        private bool IsLastSlide(int pageIndex)
        {
            // Compares against the scroll snap's current child count, which rises when a purchase
            // or free slide is appended.
            return pageIndex == ScrollSnap.ChildObjects.Length - 1;
        }

        /// <summary>
        /// Only pages 0, 1 and 2 have a Next label; any other index throws ArgumentException.
        /// </summary>
        private static string GetNextButtonTextForPageIndex(int pageIndex)
        {
            switch (pageIndex)
            {
                case 0:
                    return DrumsScripts.ApplicationPackage.ApplicationGraph.GetLocalizationManager().GetLocalizedValue("carousel_slide_1_button");
                case 1:
                    return DrumsScripts.ApplicationPackage.ApplicationGraph.GetLocalizationManager().GetLocalizedValue("carousel_slide_2_button");
                case 2:
                    return DrumsScripts.ApplicationPackage.ApplicationGraph.GetLocalizationManager().GetLocalizedValue("carousel_slide_3_button");
            }
            throw new ArgumentException("Unknown page index " + pageIndex);
        }

        /// <summary>
        /// Keeps the current slide and its direct neighbours active and deactivates the rest,
        /// clamping at both ends. With five children, page 0 keeps 0 and 1, page 2 keeps 1 to 3,
        /// and page 4 keeps 3 and 4.
        /// </summary>
        private void UpdateSlideActiveStateForPageIndex(int currentPageIndex)
        {
            int previousPageIndex = Mathf.Max(0, currentPageIndex - 1);
            int nextPageIndex = Mathf.Min(currentPageIndex + 1, ScrollSnap.ChildObjects.Length - 1);
            
            for (int slideIndex = 0; slideIndex < ScrollSnap.ChildObjects.Length; slideIndex++)
            {
                if (slideIndex == currentPageIndex || slideIndex == previousPageIndex || slideIndex == nextPageIndex)
                {
                    ScrollSnap.GetChildObjectAtIndex(slideIndex).gameObject.SetActive(true);
                } else
                {
                    ScrollSnap.GetChildObjectAtIndex(slideIndex).gameObject.SetActive(false);
                }
            }
        }
    }
}
