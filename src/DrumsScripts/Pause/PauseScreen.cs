/*
 * Unity view for the pause menu, implementing PauseView for PausePresenter. Awake gathers managers
 * from the scene and application graphs, creates the presenter, and destroys the god mode button
 * unless the application config asks to display it. Button callbacks go to the presenter, except
 * god mode, which toggles the in-game screen directly. The presenter is told about showing before
 * the show transition starts, and about hiding as soon as the Hiding state begins.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.DrumsScene;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.i18n;
using DrumsScripts.InGame;
using DrumsScripts.InHouseAds;
using DrumsScripts.Performance;
using DrumsScripts.Quality;
using DrumsScripts.Screen;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DrumsScripts.Pause
{
    public class PauseScreen : ScreenBehaviour, PauseView
    {
        private PausePresenter _presenter;

        [SerializeField] private Text _title;
        [SerializeField] private Text _subTitle;
        /// <summary>
        /// FormerlySerializedAs lets scenes saved under the old field name keep their reference
        /// after the rename.
        /// </summary>
        [FormerlySerializedAs("_drumsScreenBehaviour")] [SerializeField] private InGameScreenBehaviour _inGameScreenBehaviour;
        [SerializeField] private GameObject _godModButton;

        [Header("Background")]
        [SerializeField] private GameObject _highQualityBackground;
        [SerializeField] private GameObject _lowQualityBackground;

        protected void Awake()
        {
            PerformanceManager performanceManager = DrumsSceneGraph.GetPerformanceManager();
            ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
            InHouseAdsManager inHouseAdsManager = DrumsSceneGraph.GetInHouseAdsManager();
            BlurManager blurManager = DrumsSceneGraph.GetBlurManager();
            QualityManager qualityManager = ApplicationGraph.GetQualityManager();
            FeatureDiscoveryManager featureDiscoveryManager = DrumsSceneGraph.GetFeatureDiscoveryManager();
            LocalizationManager localizationManager = ApplicationGraph.GetLocalizationManager();
            _presenter = new PausePresenter(this, performanceManager, screenManager, inHouseAdsManager, blurManager, qualityManager, featureDiscoveryManager, localizationManager);

            bool isGodModButtonToDisplay = ApplicationGraph.GetApplicationConfigManager().IsGodModButtonToDisplay();
            if (!isGodModButtonToDisplay)
            {
                // This destroys the button's GameObject. Nothing else in this class uses the field
                // afterwards.
                Destroy(_godModButton);
            }
        }

        void OnDestroy()
        {
            // Lets the presenter unsubscribe from the managers before this view is gone.
            _presenter.OnDestroy();
        }

        public void Show()
        {
            _presenter.OnShow();

            // Calls the base overload with a bottom transition; this parameterless version exists
            // to satisfy PauseView.
            Show(ScreenTransitionOrientation.Bottom);
        }

        public void Hide()
        {
            Hide(ScreenTransitionOrientation.Bottom);
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            Visibility visibility = GetVisibility();
            // Unregistering on Hiding rather than on Hidden removes the blur as the hide
            // transition begins.
            if (visibility == Visibility.Hiding)
            {
                _presenter.OnHidden();
            }
        }

        public void DisplayTitle(string title, string subtitle)
        {
            _title.text = title;
            _subTitle.text = subtitle;
        }

        public void OnResume()
        {
            // Resuming is delegated to the in-game screen.
            _inGameScreenBehaviour.OnResume();
        }

        public void SetHighQualityBackgroundVisibility(bool visible)
        {
            _highQualityBackground.SetActive(visible);
        }

        public void SetLowQualityBackgroundVisibility(bool visible)
        {
            _lowQualityBackground.SetActive(visible);
        }

        [UsedImplicitly]
        public void OnResumeClicked()
        {
            _presenter.OnResumeClicked();
        }

        [UsedImplicitly]
        public void OnCatalogueClicked()
        {
            _presenter.OnCatalogueClicked();
        }

        [UsedImplicitly]
        public void OnRestartClicked()
        {
            _presenter.OnRestartClicked();
        }

        [UsedImplicitly]
        public void OnGodModButtonClicked()
        {
            // Called only from the god mode button, which exists only when the config allowed it
            // in Awake.
            _inGameScreenBehaviour.ToggleGodMode();
        }
    }
}
