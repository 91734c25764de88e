/*
 * Unity view for the free-style player. It forwards lifecycle and UI events to a
 * FreeStylePlayerPresenter and applies that presenter's show, hide and set calls to serialized UI
 * objects. The presenter is created in Awake, polled every frame from Update and released in
 * OnDestroy. The view remembers the last play/pause icon and whether its screen is shown; the
 * presenter gets these back through OnPlayPauseButtonClicked and isViewDisplayed.
 */
using System;
using DrumsScripts.DrumsScene;
using DrumsScripts.Screen;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.FreeStylePlayer
{
    public class FreeStylePlayerViewBehaviour : MonoBehaviour, FreeStylePlayerView
    {
        /// <summary>
        /// Animator state hashes are computed once. HighlightImportButton plays one of these two
        /// states on the import button's animator.
        /// </summary>
        private static readonly int ImportAnimationHighlight = Animator.StringToHash("Highlight");
        private static readonly int ImportAnimationIdle = Animator.StringToHash("Idle");

        [SerializeField] private GameObject _playPauseContainer;
        [SerializeField] private Image _playPauseImage;
        [SerializeField] private Sprite _playSprite;
        [SerializeField] private Sprite _pauseSprite;
        [SerializeField] private Text _title;
        [SerializeField] private Text _progressText;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Animator _importButtonAnimator;
        [SerializeField] private GameObject _expandedBackground;

        [SerializeField] private GameObject _rayLeft;
        [SerializeField] private GameObject _rayRight;

        private FreeStylePlayerPresenter _presenter;

        /// <summary>
        /// Last icon set by SetPlayPauseImage. A click sends this value to the presenter, which
        /// treats it as the action to perform.
        /// </summary>
        private FreeStylePlayerViewPlayPause _playPause;
        /// <summary>
        /// False until OnScreenShow. While it is false, the presenter's per-frame progress polling
        /// does nothing.
        /// </summary>
        private bool _isViewDisplayed;

        private void Awake()
        {
            _presenter = CreatePresenter();
        }

        private void Update()
        {
            _presenter.OnUpdate();
        }

        /// <summary>
        /// Drops the presenter's player and feature discovery subscriptions so they do not outlive
        /// this object.
        /// </summary>
        private void OnDestroy()
        {
            _presenter.Destroy();
        }

        public void SetTitle(string title)
        {
            _title.text = title;
        }

        /// <summary>
        /// Text elements are toggled through the component's enabled flag, while the other parts
        /// below toggle their whole GameObject.
        /// </summary>
        public void ShowTitle()
        {
            _title.enabled = true;
        }

        public void HideTitle()
        {
            _title.enabled = false;
        }

        public void ShowProgressText()
        {
            _progressText.enabled = true;
        }

        public void HideProgressText()
        {
            _progressText.enabled = false;
        }

        public void ShowPlayPause()
        {
            _playPauseContainer.SetActive(true);
        }

        public void HidePlayPause()
        {
            _playPauseContainer.SetActive(false);
        }

        public void ShowProgressSlider()
        {
            _progressSlider.gameObject.SetActive(true);
        }

        public void HideProgressSlider()
        {
            _progressSlider.gameObject.SetActive(false);
        }

        public void ShowExpandedBackground()
        {
            _expandedBackground.SetActive(true);
        }

        public void HideExpandedBackground()
        {
            _expandedBackground.SetActive(false);
        }

        public void ShowRays()
        {
            _rayLeft.SetActive(true);
            _rayRight.SetActive(true);
        }

        public void HideRays()
        {
            _rayLeft.SetActive(false);
            _rayRight.SetActive(false);
        }

        /// <summary>
        /// Play shows the play sprite and Pause shows the pause sprite. The stored value is what
        /// the next click reports.
        /// </summary>
        public void SetPlayPauseImage(FreeStylePlayerViewPlayPause playPause)
        {
            _playPause = playPause;

            switch (playPause)
            {
                case FreeStylePlayerViewPlayPause.Play:
                    _playPauseImage.sprite = _playSprite;
                    break;
                case FreeStylePlayerViewPlayPause.Pause:
                    _playPauseImage.sprite = _pauseSprite;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(playPause), playPause, null);
            }
        }

        public void SetProgressText(string progress)
        {
            _progressText.text = progress;
        }

        public void SetProgress(float progressPercent)
        {
            _progressSlider.value = progressPercent;
        }

        public void HighlightImportButton(bool highlight)
        {
            _importButtonAnimator.Play(highlight ? ImportAnimationHighlight : ImportAnimationIdle);
        }

        public bool isViewDisplayed()
        {
            return _isViewDisplayed;
        }

        /// <summary>
        /// Marks the view displayed before notifying the presenter. The presenter's OnScreenShow
        /// reloads the current sheet, and its OnUpdate checks this flag.
        /// </summary>
        public void OnScreenShow()
        {
            _isViewDisplayed = true;
            _presenter.OnScreenShow();
        }

        public void OnScreenHide()
        {
            _isViewDisplayed = false;
        }

        [UsedImplicitly]
        public void OnImportMusicButtonClicked()
        {
            _presenter.OnImportMusicButtonClicked();
        }

        [UsedImplicitly]
        public void OnPlayPauseButtonClicked()
        {
            _presenter.OnPlayPauseButtonClicked(_playPause);
        }

        /// <summary>
        /// Reads the slider's current value and lets the presenter decide whether it differs enough
        /// from playback to seek.
        /// </summary>
        [UsedImplicitly]
        public void OnSeekBarProgressChanged()
        {
            float progressSliderValuePercent = _progressSlider.value;

            _presenter.OnSeekBarProgressChanged(progressSliderValuePercent);
        }

        /// <summary>
        /// Collects the presenter's dependencies from the drums scene graph and the application
        /// graph; the presenter's constructor rejects any null.
        /// </summary>
        private FreeStylePlayerPresenter CreatePresenter()
        {
            ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
            Audio.PlayerManager playerManager = DrumsSceneGraph.GetPlayerManager();
            Sheet.SheetManager sheetManager = ApplicationPackage.ApplicationGraph.GetSheetManager();
            Event.EventManager eventManager = ApplicationPackage.ApplicationGraph.GetEventManager();
            FeatureDiscovery.FeatureDiscoveryManager featureDiscoveryManager =
                DrumsSceneGraph.GetFeatureDiscoveryManager();
            return new FreeStylePlayerPresenter(
                this,
                screenManager,
                playerManager,
                sheetManager,
                eventManager,
                featureDiscoveryManager);
        }
    }
}
