/*
 * Drives the result screen shown after a song: it listens for the end of a performance, fills the
 * view with title, difficulty, best score and completion, and plays the result sounds. Score,
 * stars and the best-score flag are stored when the performance ends and used by OnViewDisplayed
 * to start the animation, so the end event must arrive first. The view reports button clicks, star
 * fills and animation ends back here. Buttons stop the result sounds and animation, then route to
 * difficulty selection, the catalogue or a reward flow, and the end of the score animation may
 * trigger a rating request. Background visibility follows the quality setting.
 */
using System;
using DrumsScripts.Drums;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.InHouseAds;
using DrumsScripts.i18n;
using DrumsScripts.Performance;
using DrumsScripts.Quality;
using DrumsScripts.Rating;
using DrumsScripts.Reward;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Training;
using UnityEngine;
using DrumsScripts.Common;

namespace DrumsScripts.Result
{
    public class ResultPresenter
    {
        private readonly ResultView _view;
        private readonly PerformanceManager _performanceManager;
        private readonly SampleManager _sampleManager;
        private readonly SheetManager _sheetManager;
        private readonly ScreenManager _screenManager;
        private readonly RewardManager _rewardManager;
        private readonly FeatureDiscoveryManager _featureDiscovery;
        private readonly InHouseAdsManager _inHouseAdsManager;
        private readonly RatingManager _ratingManager;
        private readonly QualityManager _qualityManager;
        private readonly LocalizationManager _localizationManager;
        private readonly Sprite _starEasySprite;
        private readonly Sprite _starMediumSprite;
        private readonly Sprite _starHardSprite;

        /// <summary>
        /// Set by OnPerformanceEnds and read by the button handlers, so those handlers rely on a
        /// performance having ended first.
        /// </summary>
        private Sheet.Sheet _sheet;
        private int _score;
        private float _stars;
        private bool _hasBeatenBestScore;

        public ResultPresenter(ResultView view,
            PerformanceManager performanceManager,
            SampleManager sampleManager,
            SheetManager sheetManager,
            ScreenManager screenManager,
            RewardManager rewardManager,
            FeatureDiscoveryManager featureDiscovery,
            InHouseAdsManager inHouseAdsManager,
            RatingManager ratingManager,
            QualityManager qualityManager,
            LocalizationManager localizationManager,
            Sprite starEasySprite,
            Sprite starMediumSprite,
            Sprite starHardSprite)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(performanceManager);
            Precondition.CheckNotNull(sampleManager);
            Precondition.CheckNotNull(sheetManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(rewardManager);
            Precondition.CheckNotNull(featureDiscovery);   
            Precondition.CheckNotNull(inHouseAdsManager);
            Precondition.CheckNotNull(ratingManager);
            Precondition.CheckNotNull(qualityManager);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(starEasySprite);
            Precondition.CheckNotNull(starMediumSprite);
            Precondition.CheckNotNull(starHardSprite);
            
            _view = view;
            _performanceManager = performanceManager;
            _sampleManager = sampleManager;
            _sheetManager = sheetManager;
            _screenManager = screenManager;
            _rewardManager = rewardManager;
            _featureDiscovery = featureDiscovery;
            _inHouseAdsManager = inHouseAdsManager;
            _ratingManager = ratingManager;
            _qualityManager = qualityManager;
            _localizationManager = localizationManager;
            _starEasySprite = starEasySprite;
            _starMediumSprite = starMediumSprite;
            _starHardSprite = starHardSprite;
            
            // Only OnDestroy removes these handlers; until it is called, both managers keep
            // calling into this presenter.
            _performanceManager.OnSheetEnded += OnPerformanceEnds;
            _qualityManager.QualityChangedEvent += QualityManagerOnQualityChangedEvent;
            // Runs once here so the background matches the current quality before any change event
            // fires.
            SyncBackgroundVisibility();
        }
        
        public void OnDestroy()
        {
            _performanceManager.OnSheetEnded -= OnPerformanceEnds;
            _qualityManager.QualityChangedEvent -= QualityManagerOnQualityChangedEvent;
        }

        public void OnViewDisplayed()
        {
            // The ScoreUpping sample keeps playing until OnFillAnimationEnds or a button handler
            // stops it.
            _sampleManager.Play(DrumId.ScoreUpping, SampleManagerPlayOption.InGamePack);
            _view.StartResultAnimation(_score, _stars, _hasBeatenBestScore);
        }

        public void OnRestartClicked()
        {
            CancelAnimationAndStopResultSounds();
            _view.Hide();
            
            // A tutorial restarts in place with no ad. Any other mode may show an interstitial and
            // then reopens difficulty selection for the same sheet, always as NormalGame.
            if (_performanceManager.GetCurrentGameMode() == GameMode.Tutorial)
            {
                _performanceManager.Restart();
            }
            else
            {
                _inHouseAdsManager.ShowInHouseAdsIfAppropriate(
                    InHouseDisplayFrom.ResultScreen,
                    ScreenTransitionOrientation.None,
                	InHouseAdsPlacement.ExternalInterstitialAd);
                _screenManager.ShowDifficultySelectionScreen(_sheet, GameMode.NormalGame, ScreenTransitionOrientation.Bottom);
            }
        }

        public void OnGoToCatalogueClicked()
        {
            CancelAnimationAndStopResultSounds();
            _view.Hide();
            _screenManager.ShowCatalogueScreen(ScreenTransitionOrientation.Bottom);

            // Leaving a tutorial marks the lesson as discovered and shows no ad; other modes may
            // show an interstitial with a left transition after the catalogue is requested.
            if (_performanceManager.GetCurrentGameMode() == GameMode.Tutorial)
            {
                _featureDiscovery.MarkFeatureAsDiscovered(Feature.FinishTutoLesson);
            }
            else
            {
                _inHouseAdsManager.ShowInHouseAdsIfAppropriate(
                    InHouseDisplayFrom.Other,
                    ScreenTransitionOrientation.Left,
                    InHouseAdsPlacement.ExternalInterstitialAd);
            }
        }

        public void OnNextClicked()
        {
            CancelAnimationAndStopResultSounds();

            // The next sheet and its reward requirement are looked up before any screen change;
            // this is the same lookup OnPerformanceEnds used to set the reward marker.
            var nextSheet = _sheetManager.GetNextSheetPlayable(_sheet);
            var nextLevelIsRewarded = _sheetManager.IsSheetRequieringRewardVideo(nextSheet);
            var gameMode = _performanceManager.GetCurrentGameMode();

            if (gameMode == GameMode.Tutorial)
            {
                _featureDiscovery.MarkFeatureAsDiscovered(Feature.FinishTutoLesson);
                // Finishing a tutorial lesson sends the next sheet to NormalGame; the reward
                // callback below captures this adjusted mode.
                gameMode = GameMode.NormalGame;
            }
            
            if (!nextLevelIsRewarded)
            {
                _inHouseAdsManager.ShowInHouseAdsIfAppropriate(
                    InHouseDisplayFrom.ResultScreen,
                    ScreenTransitionOrientation.None,
                    InHouseAdsPlacement.ExternalInterstitialAd);
                _view.Hide();
                _screenManager.ShowDifficultySelectionScreen(nextSheet, gameMode, ScreenTransitionOrientation.Bottom);
            }
            else
            {
                // A rewarded sheet shows a loader while the reward is requested. The result view
                // stays up until the callback reports success; on failure only the loader is
                // hidden, so the user remains on the result screen. The callback's sheet argument
                // is not used; nextSheet is.
                _screenManager.ShowLoaderScreen(ScreenTransitionOrientation.None);
                _rewardManager.RequestReward(nextSheet, (sheet, success) =>
                {
                    _screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);
                    if (success)
                    {
                        _view.Hide();
                        _screenManager.ShowDifficultySelectionScreen(nextSheet, gameMode, ScreenTransitionOrientation.Bottom);
                    }
                });
            }
        }

        public void OnStarFilled(int starNb)
        {
            // starNb is a zero-based index from the view: 0 and 1 play the single-star sample, 2
            // plays the all-filled one, and any other value throws.
            switch (starNb)
            {
                case 0:
                    _sampleManager.Play(DrumId.StarFilled, SampleManagerPlayOption.InGamePack);
                    break;
                case 1:
                    _sampleManager.Play(DrumId.StarFilled, SampleManagerPlayOption.InGamePack);
                    break;
                case 2:
                    _sampleManager.Play(DrumId.StarsAllFilled, SampleManagerPlayOption.InGamePack);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(starNb));
            }

        }

        public void OnFillAnimationEnds()
        {
            _sampleManager.Stop(DrumId.ScoreUpping, SampleManagerPlayOption.InGamePack);
        }
        
        public void OnScoreAnimationEnds()
        {
            // The rating decision waits for the score animation to end.
            // ShouldDisplayRatingIfAppropriate holds all the gating, and DisplayRating records the
            // display.
            if (_ratingManager.ShouldDisplayRatingIfAppropriate())
            {
                _ratingManager.DisplayRating();
            }
        }

        private void OnPerformanceEnds(EndPerformanceResult endPerformanceResult)
        {
            _sheet = endPerformanceResult.GetSheet();
            var sheetDifficulty = endPerformanceResult.GetSheetDifficulty();
            var sheetDifficultyStr = SheetDifficultyToString(sheetDifficulty);
            var starSprite = GetStarSprite(sheetDifficulty);
            _score = endPerformanceResult.GetScore();
            _stars = endPerformanceResult.GetNbStars();
            _hasBeatenBestScore = endPerformanceResult.GetHasBeatenBestScore();

            // Decides whether the Next button shows the reward-video marker.
            var nextSheet = _sheetManager.GetNextSheetPlayable(_sheet);
            var nextLevelIsReward = _sheetManager.IsSheetRequieringRewardVideo(nextSheet);

            string title = _sheet.GetTitle();
            string highScore = endPerformanceResult.GetBestScore().ToString();
            // Completion is scaled to a truncated percentage: 0.876 becomes 87.6, is cast to 87,
            // and is shown as "87%" followed by the localized label.
            string nbPerfectNotes = ((int) (endPerformanceResult.GetCompletionPercentage() * 100)).ToString();
            
            // Localized labels are concatenated directly with the values, so any spacing has to
            // come from the translation strings.
            _view.DisplayInfos(
                title,
                sheetDifficultyStr,
                _localizationManager.GetLocalizedValue("result_high_score") + highScore,
 				nbPerfectNotes + "% " + _localizationManager.GetLocalizedValue("result_perfect_notes"),
                _hasBeatenBestScore);
            // The view is shown here, but the score animation waits for OnViewDisplayed.
            _view.Show();
            _view.SetNextRewardVideoVisibility(nextLevelIsReward);
            _view.SetStarsSprite(starSprite);
            // Applause starts now and is stopped by CancelAnimationAndStopResultSounds when any
            // button is pressed.
            _sampleManager.Play(DrumId.Applause, SampleManagerPlayOption.InGamePack);
        }

        private Sprite GetStarSprite(SheetDifficulty sheetDifficulty)
        {
            // Each difficulty maps to its own star sprite; a value outside Easy, Medium and Hard
            // throws.
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return _starEasySprite;
                case SheetDifficulty.Medium:
                    return _starMediumSprite;
                case SheetDifficulty.Hard:
                    return _starHardSprite;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetDifficulty), sheetDifficulty, null);
            }
        }

        /// <summary>
        /// Shared first step of every button handler, so the applause and the score loop don't
        /// carry over into the next screen.
        /// </summary>
        private void CancelAnimationAndStopResultSounds()
        {
            _sampleManager.Stop(DrumId.Applause, SampleManagerPlayOption.InGamePack);
            _sampleManager.Stop(DrumId.ScoreUpping, SampleManagerPlayOption.InGamePack);
            _view.StopResultAnimation();
        }

        private void QualityManagerOnQualityChangedEvent()
        {
            SyncBackgroundVisibility();
        }

        private void SyncBackgroundVisibility()
        {
            // Exactly one background is visible: Low shows the low-quality one, High shows the
            // high-quality one, and any other value throws.
            switch (_qualityManager.GetQuality())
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

        private string SheetDifficultyToString(SheetDifficulty sheetDifficulty)
        {
            // Maps difficulty to a localized label through the result_difficulty keys; unknown
            // values throw, as in GetStarSprite.
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    return _localizationManager.GetLocalizedValue("result_difficulty_easy");
                case SheetDifficulty.Medium:
                    return _localizationManager.GetLocalizedValue("result_difficulty_medium");
                case SheetDifficulty.Hard:
                    return _localizationManager.GetLocalizedValue("result_difficulty_hard");
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetDifficulty), sheetDifficulty, null);
            }
        }
    }
}
