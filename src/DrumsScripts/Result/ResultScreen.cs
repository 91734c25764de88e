/*
 * Shows the end-of-song result screen and forwards button clicks and visibility changes to a
 * ResultPresenter built in Awake, which then drives the screen back through the view methods. Show
 * resets the stars, score and best-score badge before the presenter is told the screen is
 * displayed. StartResultAnimation then runs two coroutines side by side: one fills the star images
 * and plays particles, the other counts the score up. Each coroutine reports its end to the
 * presenter. StopResultAnimation cancels both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.DrumsScene;
using DrumsScripts.Screen;
using DrumsScripts.Utils;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.Result
{
    public class ResultScreen : ScreenBehaviour, ResultView
    {
        private const float DelayAfterEndAnimationIsOver = 0.6f;

        private static readonly int AnimationBestScorePopHash = Animator.StringToHash("Pop");
        private static readonly int AnimationBestScoreIdleHash = Animator.StringToHash("Idle");

        [SerializeField] private Text _title;
        [SerializeField] private Text _subtitle;
        [SerializeField] private Text _bestScore;
        [SerializeField] private Color _bestScoreNewHighScoreColor;
        [SerializeField] private Color _bestScoreColor;
        [SerializeField] private Text _lastScore;
        [SerializeField] private Text _completionPercentage;
        [SerializeField] private Image _nextRewardVideoImage;
        [SerializeField] private Button _nextButton;
        [SerializeField] private List<Image> _stars;
        [SerializeField] private ParticleSystem _star1Particles;
        [SerializeField] private ParticleSystem _star2Particles;
        [SerializeField] private ParticleSystem _star3Particles;
        [SerializeField] private ParticleSystem _allStarsParticles;
        [SerializeField] private Animator _bestScoreAnimator;
        [SerializeField] private Sprite _starEasySprite;
        [SerializeField] private Sprite _starMediumSprite;
        [SerializeField] private Sprite _starHardSprite;

        [Header("Background")] [SerializeField]
        private GameObject _highQualityBackground;

        [SerializeField] private GameObject _lowQualityBackground;

        private ResultPresenter _presenter;
        private Coroutine _starCoroutine;
        private Coroutine _scoreCoroutine;

        /// <summary>
        /// Collects the managers from the scene and application graphs and hands them to the
        /// presenter with the three star sprites. Every other method calls the presenter, so it
        /// must exist before any click, visibility change or OnDestroy.
        /// </summary>
        protected void Awake()
        {
            var performanceManager = DrumsSceneGraph.GetPerformanceManager();
            var sampleManager = DrumsSceneGraph.GetSampleManager();
            var screenManager = DrumsSceneGraph.GetScreenManager();
            var sheetManager = ApplicationGraph.GetSheetManager();
            var rewardManager = DrumsSceneGraph.GetRewardManager();
            var featureDiscoveryManager = DrumsSceneGraph.GetFeatureDiscoveryManager();
            var inHouseAdsManager = DrumsSceneGraph.GetInHouseAdsManager();
            var ratingManager = DrumsSceneGraph.GetRatingManager();
            var qualityManager = ApplicationGraph.GetQualityManager();
            var localizationManager = ApplicationGraph.GetLocalizationManager();
            _presenter = new ResultPresenter(
                this,
                performanceManager,
                sampleManager,
                sheetManager,
                screenManager,
                rewardManager,
                featureDiscoveryManager,
                inHouseAdsManager,
                ratingManager,
                qualityManager,
                localizationManager,
                _starEasySprite,
                _starMediumSprite,
                _starHardSprite
            );
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            // Only the transition to Shown is forwarded; hiding is not reported to the presenter.
            Visibility visibility = GetVisibility();
            if (visibility == Visibility.Shown)
            {
                _presenter.OnViewDisplayed();
            }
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
        public void OnRestartClicked()
        {
            _presenter.OnRestartClicked();
        }

        [UsedImplicitly]
        public void OnGoToCatalogueClicked()
        {
            _presenter.OnGoToCatalogueClicked();
        }

        [UsedImplicitly]
        public void OnNextClicked()
        {
            _presenter.OnNextClicked();
        }

        /// <summary>
        /// Fills the stars one after another, and numberOfStars may be fractional. Each star fills
        /// at one unit per fillTime for fillTime × min(1, remaining) seconds. For example, 2.5
        /// stars with fillTime 1 fills star 0 for 1 s, star 1 for 1 s, and star 2 for 0.5 s up to
        /// about half.
        /// </summary>
        IEnumerator StarAnimation(float numberOfStars, float fillTime)
        {
            foreach (Image star in _stars)
            {
                star.fillAmount = 0;
            }

            for (int i = 0; i < _stars.Count; i++)
            {
                Image star = _stars[i];
                // Stops once the whole and fractional stars are used up, but OnFillAnimationEnds
                // below still runs.
                if (numberOfStars <= 0)
                {
                    break;
                }

                var timer = 0.0f;
                float totalCurrentStarFill = Mathf.Min(1.0f, numberOfStars);
                while (timer < fillTime * totalCurrentStarFill)
                {
                    star.fillAmount = Mathf.Lerp(0, 1, timer / fillTime);
                    timer += Time.deltaTime;
                    yield return null;
                }

                // Only a complete star (within 0.001 of 1) counts as earned: it notifies the
                // presenter and plays its particles. A partly filled star does neither.
                if (Floats.AreEquals(totalCurrentStarFill, 1.0f, 0.001f))
                {
                    _presenter.OnStarFilled(i);
                    PlayStarParticles(i);
                }

                numberOfStars--;
            }
            _presenter.OnFillAnimationEnds();
        }

        /// <summary>
        /// Counts the displayed score up linearly over totalAnimationTime. For example, score 1000
        /// over 2 s shows round(1000 / 2 × 0.5) = 250 at 0.5 s. With a time of 0 the loop is
        /// skipped and the final score appears at once.
        /// </summary>
        IEnumerator ScoreAnimation(int score, float totalAnimationTime, bool hasBeatenBestScore)
        {
            _lastScore.text = "0";
            var currentTime = 0.0f;
            while (currentTime < totalAnimationTime)
            {
                _lastScore.text = Math.Round(score / totalAnimationTime * currentTime).ToString();
                yield return null;
                currentTime += Time.deltaTime;
            }

            // Writes the exact score, because the last frame of the loop can stop short of it.
            _lastScore.text = score.ToString();

            if (hasBeatenBestScore)
            {
                _bestScoreAnimator.gameObject.SetActive(true);
                _bestScoreAnimator.Play(AnimationBestScorePopHash);
            }
            
            // Leaves the final score and best-score pop on screen for a short pause before the
            // presenter moves on.
            yield return new WaitForSeconds(DelayAfterEndAnimationIsOver);
            _presenter.OnScoreAnimationEnds();
        }

        public void Show()
        {
            // Blur is registered before the transition and unregistered after the hide transition
            // in Hide.
            DrumsSceneGraph.GetBlurManager().RegisterBlur(this);
            Show(ScreenTransitionOrientation.Bottom);
            ResetUI();
        }

        public void Hide()
        {
            Hide(ScreenTransitionOrientation.Bottom);
            DrumsSceneGraph.GetBlurManager().UnRegisterBlur(this);
        }

        public void DisplayInfos(string title, string subtitle, string bestScore, string completionPercentage, bool hasBeatenBestScore)
        {
            _title.text = title;
            _subtitle.text = subtitle;
            _bestScore.text = bestScore;
            _bestScore.color = hasBeatenBestScore ? _bestScoreNewHighScoreColor : _bestScoreColor;
            _completionPercentage.text = completionPercentage;
        }

        public void StartResultAnimation(int score, float stars, bool hasBeatenBestScore)
        {
            // Stars fill at one second per star.
            _starCoroutine = StartCoroutine(StarAnimation(stars, 1));
            // The star count is passed as the score duration, so the count-up lasts as long as the
            // star fill. For example, 2.5 stars means 2.5 s for both animations.
            _scoreCoroutine = StartCoroutine(ScoreAnimation(score, stars, hasBeatenBestScore));
        }

        public void SetNextRewardVideoVisibility(bool visible)
        {
            _nextRewardVideoImage.enabled = visible;
        }

        /// <summary>
        /// Nulls each handle after stopping it, so repeated calls, or calls before any animation,
        /// do nothing.
        /// </summary>
        public void StopResultAnimation()
        {
            if (_starCoroutine != null)
            {
                StopCoroutine(_starCoroutine);
                _starCoroutine = null;
            }
            
            if (_scoreCoroutine != null)
            {
                StopCoroutine(_scoreCoroutine);
                _scoreCoroutine = null;
            }
        }

        public void SetStarsSprite(Sprite starSprite)
        {
            foreach (Image star in _stars)
            {
                star.sprite = starSprite;
            }
        }

        /// <summary>
        /// Each of the first three stars has its own particle system, and the third also plays the
        /// all-stars effect. Any other index throws, so no more than three stars may be fully
        /// filled.
        /// </summary>
        private void PlayStarParticles(int starNb)
        {
            switch (starNb)
            {
                case 0:
                    _star1Particles.Play();
                    break;
                case 1:
                    _star2Particles.Play();
                    break;
                case 2:
                    _star3Particles.Play();
                    _allStarsParticles.Play();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("starNb");
            }
        }

        private void ResetUI()
        {
            foreach(Image star in _stars)
            {
                star.fillAmount = 0;
            }

            _lastScore.text = "0";
            // Puts the animator back in Idle before hiding it, so the next new best score pops
            // again from its start.
            _bestScoreAnimator.Play(AnimationBestScoreIdleHash);
            _bestScoreAnimator.gameObject.SetActive(false);
        }
    }
}
