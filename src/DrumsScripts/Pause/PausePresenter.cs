/*
 * Drives the pause screen from performance and quality state. The constructor subscribes to
 * sheet-paused, sheet-played and quality-changed events, and OnDestroy removes those handlers. A
 * pause shows the view; a sheet starting to play writes its title and localized difficulty into
 * the view and hides it. Button handlers resume, restart, or leave for the catalogue. Visibility
 * hooks register the view with BlurManager while it is shown and unregister it when it starts
 * hiding.
 */
using System;
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.i18n;
using DrumsScripts.InHouseAds;
using DrumsScripts.Performance;
using DrumsScripts.Quality;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Training;

namespace DrumsScripts.Pause
{
    public class PausePresenter
    {
        private readonly PauseView _view;
        private readonly PerformanceManager _performanceManager;
        private readonly ScreenManager _screenManager;
        private readonly InHouseAdsManager _inHouseAdsManager;
        private readonly BlurManager _blurManager;
        private readonly QualityManager _qualityManager;
        private readonly FeatureDiscoveryManager _featureDiscoveryManager;
        private readonly LocalizationManager _localizationManager;

        public PausePresenter(
            PauseView view,
            PerformanceManager performanceManager,
            ScreenManager screenManager,
            InHouseAdsManager inHouseAdsManager,
            BlurManager blurManager,
            QualityManager qualityManager,
            FeatureDiscoveryManager featureDiscoveryManager,
            LocalizationManager localizationManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(performanceManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(inHouseAdsManager);
            Precondition.CheckNotNull(blurManager);
            Precondition.CheckNotNull(qualityManager);
            Precondition.CheckNotNull(featureDiscoveryManager);
            Precondition.CheckNotNull(localizationManager);

            _view = view;
            _performanceManager = performanceManager;
            _screenManager = screenManager;
            _inHouseAdsManager = inHouseAdsManager;
            _blurManager = blurManager;
            _qualityManager = qualityManager;
            _featureDiscoveryManager = featureDiscoveryManager;
            _localizationManager = localizationManager;

            // These subscriptions live as long as the presenter and are active even while the view
            // is hidden.
            _performanceManager.OnSheetPaused += PerformanceManagerOnOnSheetPaused;
            _performanceManager.OnSheetPlayed += PerformanceManagerOnOnSheetPlayed;
            _qualityManager.QualityChangedEvent += QualityManagerOnQualityChangedEvent;

            // Applies the current quality right away instead of waiting for the first
            // QualityChangedEvent. An unsupported quality value therefore throws during
            // construction.
            SyncBackgroundVisibility();
        }

        /// <summary>
        /// Removes the three handlers added in the constructor. Without this, the managers keep
        /// references to this presenter and could keep calling into a destroyed view.
        /// </summary>
        public void OnDestroy()
        {
            _performanceManager.OnSheetPaused -= PerformanceManagerOnOnSheetPaused;
            _performanceManager.OnSheetPlayed -= PerformanceManagerOnOnSheetPlayed;
            _qualityManager.QualityChangedEvent -= QualityManagerOnQualityChangedEvent;
        }

        public void OnResumeClicked()
        {
            // A resume while the performance is already playing does nothing, so repeated taps
            // resume only once.
            if (_performanceManager.IsPlaying())
            {
                return;
            }

            _view.Hide();
            // The view forwards the resume to the in-game screen after starting its own hide
            // transition.
            _view.OnResume();
        }

        public void OnCatalogueClicked()
        {
            // Order matters: the pause view hides, the performance stops, and only then does the
            // catalogue slide in from the bottom.
            _view.Hide();
            _performanceManager.Stop();
            _screenManager.ShowCatalogueScreen(ScreenTransitionOrientation.Bottom);

            GameMode gameMode = _performanceManager.GetCurrentGameMode();
            // Leaving a tutorial marks the tutorial lesson as discovered and never offers the
            // in-house ad. Every other mode goes to the ads manager, which decides whether to show
            // an ad.
            if (gameMode == GameMode.Tutorial)
            {
                _featureDiscoveryManager.MarkFeatureAsDiscovered(Feature.FinishTutoLesson);
            }
            else
            {
                _inHouseAdsManager.ShowInHouseAdsIfAppropriate(InHouseDisplayFrom.Other, ScreenTransitionOrientation.Right, InHouseAdsPlacement.ExternalInterstitialAd);
            }
        }

        public void OnRestartClicked()
        {
            _view.Hide();
            _performanceManager.Restart();
        }

        public void OnShow()
        {
            // The view is registered before its show transition starts, so it is included in the
            // blur while it appears.
            _blurManager.RegisterBlur(_view);
        }

        public void OnHidden()
        {
            _blurManager.UnRegisterBlur(_view);
        }

        /// <summary>
        /// Each sheet start refreshes the title and subtitle and hides the view, so the pause
        /// screen is closed whenever playing begins.
        /// </summary>
        private void PerformanceManagerOnOnSheetPlayed(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty)
        {
            string difficulty = SheetDifficultyToString(sheetDifficulty);
            _view.DisplayTitle(sheet.GetTitle(), difficulty);
            _view.Hide();
        }

        private void PerformanceManagerOnOnSheetPaused(Sheet.Sheet sheet)
        {
            _view.Show();
        }

        private void QualityManagerOnQualityChangedEvent()
        {
            SyncBackgroundVisibility();
        }

        /// <summary>
        /// Keeps exactly one background active: Low shows the low-quality one and hides the
        /// high-quality one, and High does the reverse. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void SyncBackgroundVisibility()
        {
            Quality.Quality quality = _qualityManager.GetQuality();
            switch (quality)
            {
                case Quality.Quality.Low:
                    _view.SetHighQualityBackgroundVisibility(false);
                    _view.SetLowQualityBackgroundVisibility(true);
                    break;
                case Quality.Quality.High:
                    _view.SetHighQualityBackgroundVisibility(true);
                    _view.SetLowQualityBackgroundVisibility(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Maps each difficulty to its localization key. A value outside Easy, Medium and Hard
        /// throws instead of returning an empty title.
        /// </summary>
        private string SheetDifficultyToString(SheetDifficulty sheetDifficulty)
        {
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return _localizationManager.GetLocalizedValue("result_difficulty_easy");
                case SheetDifficulty.Medium:
                    return _localizationManager.GetLocalizedValue("result_difficulty_medium");
                case SheetDifficulty.Hard:
                    return _localizationManager.GetLocalizedValue("result_difficulty_hard");
                default:
                    throw new ArgumentOutOfRangeException("sheetDifficulty", sheetDifficulty, null);
            }
        }
    }
}
