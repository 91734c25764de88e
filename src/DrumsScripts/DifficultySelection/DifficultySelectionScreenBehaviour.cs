/*
 * Unity screen component for the difficulty overlay, acting both as the screen other code opens
 * and as the view its presenter writes to. Awake clears the texts, empties every star and builds
 * the presenter from the scene and application graphs, so the presenter exists before Start calls
 * its OnStart. Opening goes through ShowDifficultySelectionScreen, which lets the presenter fill
 * the view before the show transition starts. Visibility changes then play the card entry
 * animation and tell the presenter when showing ends and when hiding begins. Button handlers only
 * forward clicks to the presenter.
 */
using DrumsScripts.Blur;
using DrumsScripts.DrumsScene;
using DrumsScripts.i18n;
using DrumsScripts.Quality;
using DrumsScripts.Score;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Training;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.DifficultySelection
{
    public class DifficultySelectionScreenBehaviour : ScreenBehaviour, DifficultySelectionScreen,
        DifficultySelectionView
    {
        /// <summary>
        /// The presenter keeps one of these two backgrounds active, chosen by the current quality
        /// setting.
        /// </summary>
        [SerializeField] private GameObject _highQualityBackground;
        [SerializeField] private GameObject _lowQualityBackground;
        [SerializeField] private Text _title;
        [SerializeField] private Text _sheetStyleText;

        /// <summary>
        /// Score and percent texts for each difficulty; the presenter writes already formatted
        /// strings into them.
        /// </summary>
        [SerializeField] private Text _scoreEasy;
        [SerializeField] private Text _scoreMedium;
        [SerializeField] private Text _scoreHard;
        [SerializeField] private Text _progressEasy;
        [SerializeField] private Text _progressMedium;
        [SerializeField] private Text _progressHard;

        /// <summary>
        /// Three star images per difficulty; each image's fillAmount holds one part of the star
        /// rating, set by the DisplayStars methods.
        /// </summary>
        [SerializeField] private Image _starEasy1;
        [SerializeField] private Image _starEasy2;
        [SerializeField] private Image _starEasy3;
        [SerializeField] private Image _starMedium1;
        [SerializeField] private Image _starMedium2;
        [SerializeField] private Image _starMedium3;
        [SerializeField] private Image _starHard1;
        [SerializeField] private Image _starHard2;
        [SerializeField] private Image _starHard3;

        /// <summary>
        /// Locked and unlocked containers are toggled as pairs, so after any Show or Hide call
        /// exactly one of each pair is active.
        /// </summary>
        [SerializeField] private GameObject _mediumLockedContainer;
        [SerializeField] private GameObject _mediumUnlockedContainer;
        [SerializeField] private GameObject _hardLockedContainer;
        [SerializeField] private GameObject _hardUnlockedContainer;
        /// <summary>
        /// The first animator plays highlight or idle on the Easy card; the second plays the card
        /// entry while the screen is showing.
        /// </summary>
        [SerializeField] private Animator _easyContainerFirstXpAnimator;
        [SerializeField] private Animator _cardContainerAnimator;

        /// <summary>
        /// Set in the inspector and handed to the presenter as the star colour for locked
        /// difficulties.
        /// </summary>
        [SerializeField] private Color _textBottomBarLockedColor;

        /// <summary>
        /// Play finds animator states by these hashes, so the names must match the state names in
        /// the controllers; hashing once avoids hashing the string on every call.
        /// </summary>
        private static readonly int EasyContainerHighlightAnimation = Animator.StringToHash("Highlight");
        private static readonly int EasyContainerIdleAnimation = Animator.StringToHash("Idle");
        private static readonly int CardsContainerEnterAnimation = Animator.StringToHash("Enter");
        /// <summary>
        /// Created in Awake, so it is available to Start, the visibility callbacks and the button
        /// handlers that run later.
        /// </summary>
        private DifficultySelectionPresenter _presenter;

        /// <summary>
        /// Clears the title, the style text and every star fill, so no stale content shows before
        /// the presenter first fills the view; then builds the presenter.
        /// </summary>
        protected void Awake()
        {
            _title.text = string.Empty;
            _sheetStyleText.text = string.Empty;
            _starEasy1.fillAmount = 0;
            _starEasy2.fillAmount = 0;
            _starEasy3.fillAmount = 0;
            _starMedium1.fillAmount = 0;
            _starMedium2.fillAmount = 0;
            _starMedium3.fillAmount = 0;
            _starHard1.fillAmount = 0;
            _starHard2.fillAmount = 0;
            _starHard3.fillAmount = 0;

            _presenter = CreatePresenter();
        }

        /// <summary>
        /// base.Start runs first; the presenter then subscribes to quality changes and syncs the
        /// background.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _presenter.OnStart();
        }

        /// <summary>
        /// Showing activates the cards and plays their entry; Shown lets the presenter swap the
        /// screens behind; Hiding releases the blur; Hidden needs nothing here.
        /// </summary>
        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();
            switch (GetVisibility())
            {
                case Visibility.Showing:
                    _cardContainerAnimator.gameObject.SetActive(true);
                    _cardContainerAnimator.Play(CardsContainerEnterAnimation);
                    break;
                case Visibility.Shown:
                    _presenter.OnShowAnimationEnd();
                    break;
                case Visibility.Hiding:
                    _presenter.OnHiden();
                    break;
            }
        }

        /// <summary>
        /// Lets the presenter detach from the quality and input managers.
        /// </summary>
        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        /// <summary>
        /// The presenter fills the view before Show starts the transition, so content is in place
        /// before the transition begins; the orientation defaults to Bottom.
        /// </summary>
        public void ShowDifficultySelectionScreen(Sheet.Sheet sheet, GameMode gameMode,
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            _presenter.OnShown(sheet, gameMode);
            Show(orientation);
        }

        /// <summary>
        /// Parameterless Hide for the view interface; it always hides toward the bottom.
        /// </summary>
        public void Hide()
        {
            Hide(ScreenTransitionOrientation.Bottom);
        }

        public void ApplyEasyColor(Color easyColor)
        {
            _starEasy1.color = easyColor;
            _starEasy2.color = easyColor;
            _starEasy3.color = easyColor;
        }

        public void ApplyMediumColor(Color mediumColor)
        {
            _starMedium1.color = mediumColor;
            _starMedium2.color = mediumColor;
            _starMedium3.color = mediumColor;
        }

        public void ApplyHardColor(Color hardColor)
        {
            _starHard1.color = hardColor;
            _starHard2.color = hardColor;
            _starHard3.color = hardColor;
        }

        public void DisplaySheetTitle(string sheetTitle)
        {
            _title.text = sheetTitle;
        }

        public void DisplaySheetStyle(string sheetStyleText)
        {
            _sheetStyleText.text = sheetStyleText;
        }

        /// <summary>
        /// Splits a rating across three fills. Below 1, only the first star is partly filled. From
        /// 1 up to 2, the first star is full and the second holds the rest. Otherwise two stars are
        /// full and the third holds stars minus 2. For example, 1.5 gives 1, 0.5, 0 and 2.25 gives
        /// 1, 1, 0.25.
        /// </summary>
        public void DisplayStarsEasy(float stars)
        {
            if (stars < 1)
            {
                _starEasy1.fillAmount = stars;
                _starEasy2.fillAmount = 0;
                _starEasy3.fillAmount = 0;
            }
            else
            {
                _starEasy1.fillAmount = 1;
                if (stars < 2)
                {
                    _starEasy2.fillAmount = stars - 1;
                    _starEasy3.fillAmount = 0;
                }
                else
                {
                    _starEasy2.fillAmount = 1;
                    _starEasy3.fillAmount = stars - 2;
                }
            }
        }

        /// <summary>
        /// Same split as DisplayStarsEasy, applied to the Medium stars.
        /// </summary>
        public void DisplayStarsMedium(float stars)
        {
            if (stars < 1)
            {
                _starMedium1.fillAmount = stars;
                _starMedium2.fillAmount = 0;
                _starMedium3.fillAmount = 0;
            }
            else
            {
                _starMedium1.fillAmount = 1;
                if (stars < 2)
                {
                    _starMedium2.fillAmount = stars - 1;
                    _starMedium3.fillAmount = 0;
                }
                else
                {
                    _starMedium2.fillAmount = 1;
                    _starMedium3.fillAmount = stars - 2;
                }
            }
        }

        /// <summary>
        /// Same split as DisplayStarsEasy, applied to the Hard stars.
        /// </summary>
        public void DisplayStarsHard(float stars)
        {
            if (stars < 1)
            {
                _starHard1.fillAmount = stars;
                _starHard2.fillAmount = 0;
                _starHard3.fillAmount = 0;
            }
            else
            {
                _starHard1.fillAmount = 1;
                if (stars < 2)
                {
                    _starHard2.fillAmount = stars - 1;
                    _starHard3.fillAmount = 0;
                }
                else
                {
                    _starHard2.fillAmount = 1;
                    _starHard3.fillAmount = stars - 2;
                }
            }
        }

        public void DisplayHighScoreEasy(string highScoreEasy)
        {
            _scoreEasy.text = highScoreEasy;
        }

        public void DisplayHighScoreMedium(string highScoreMedium)
        {
            _scoreMedium.text = highScoreMedium;
        }

        public void DisplayHighScoreHard(string highScoreHard)
        {
            _scoreHard.text = highScoreHard;
        }

        public void DisplayPerfectNotePercentEasy(string textPerfectNotePercent)
        {
            _progressEasy.text = textPerfectNotePercent;
        }

        public void DisplayPerfectNotePercentMedium(string textPerfectNotePercent)
        {
            _progressMedium.text = textPerfectNotePercent;
        }

        public void DisplayPerfectNotePercentHard(string textPerfectNotePercent)
        {
            _progressHard.text = textPerfectNotePercent;
        }

        /// <summary>
        /// Shows the lock and hides the unlocked content; while the difficulty is locked, the
        /// presenter leaves that content's stars and texts unwritten.
        /// </summary>
        public void ShowMediumLocked()
        {
            _mediumLockedContainer.SetActive(true);
            _mediumUnlockedContainer.SetActive(false);
        }

        public void HideMediumLocked()
        {
            _mediumLockedContainer.SetActive(false);
            _mediumUnlockedContainer.SetActive(true);
        }

        public void ShowHardLocked()
        {
            _hardLockedContainer.SetActive(true);
            _hardUnlockedContainer.SetActive(false);
        }

        public void HideHardLocked()
        {
            _hardLockedContainer.SetActive(false);
            _hardUnlockedContainer.SetActive(true);
        }

        /// <summary>
        /// Plays the highlight state when asked; otherwise returns the Easy card to idle.
        /// </summary>
        public void HighlightEasyMode(bool shouldHighlight)
        {
            _easyContainerFirstXpAnimator.Play(shouldHighlight
                ? EasyContainerHighlightAnimation
                : EasyContainerIdleAnimation);
        }

        /// <summary>
        /// Colours both the score and the percent text of one difficulty together.
        /// </summary>
        public void SetScoreTextColorEasy(Color textColor)
        {
            _scoreEasy.color = textColor;
            _progressEasy.color = textColor;
        }

        public void SetScoreTextColorMedium(Color textColor)
        {
            _scoreMedium.color = textColor;
            _progressMedium.color = textColor;
        }

        public void SetScoreTextColorHard(Color textColor)
        {
            _scoreHard.color = textColor;
            _progressHard.color = textColor;
        }

        /// <summary>
        /// The two background setters are driven in opposite pairs by the presenter's quality sync.
        /// </summary>
        public void SetHighQualityBackgroundVisibility(bool visible)
        {
            _highQualityBackground.SetActive(visible);
        }

        public void SetLowQualityBackgroundVisibility(bool visible)
        {
            _lowQualityBackground.SetActive(visible);
        }

        /// <summary>
        /// Exposes the screen's visibility so the presenter can decide how to handle back presses.
        /// </summary>
        public Visibility GetScreenVisibility()
        {
            return GetVisibility();
        }

        /// <summary>
        /// [UsedImplicitly] marks this as reached through engine wiring, such as a button event,
        /// rather than a direct call; it only forwards to the presenter.
        /// </summary>
        [UsedImplicitly]
        public void OnEasyClicked()
        {
            _presenter.OnEasyClicked();
        }

        [UsedImplicitly]
        public void OnMediumClicked()
        {
            _presenter.OnMediumClicked();
        }

        [UsedImplicitly]
        public void OnHardClicked()
        {
            _presenter.OnHardClicked();
        }

        /// <summary>
        /// The catalogue button takes the same path as back, which hides the overlay.
        /// </summary>
        [UsedImplicitly]
        public void OnCatalogueClicked()
        {
            _presenter.OnBackClicked();
        }

        /// <summary>
        /// Collects shared managers from the scene and application graphs. The storage is created
        /// fresh for each screen instance and reads its file in its constructor.
        /// </summary>
        private DifficultySelectionPresenter CreatePresenter()
        {
            ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
            SheetManager sheetManager = ApplicationPackage.ApplicationGraph.GetSheetManager();
            ScoreManager scoreManager = ApplicationPackage.ApplicationGraph.GetScoreManager();
            DifficultySelectionStorage difficultySelectionStorage = new DifficultySelectionStorageFile();
            Event.EventManager eventManager = ApplicationPackage.ApplicationGraph.GetEventManager();
            FeatureDiscovery.FeatureDiscoveryManager featureDiscoveryManager =
                DrumsSceneGraph.GetFeatureDiscoveryManager();
            LocalizationManager localizationManager = ApplicationPackage.ApplicationGraph.GetLocalizationManager();
            BlurManager blurManager = DrumsSceneGraph.GetBlurManager();
            QualityManager qualityManager = ApplicationPackage.ApplicationGraph.GetQualityManager();
            GlobalInput.GlobalInputManager globalInputManager = DrumsSceneGraph.GetGlobalInputManager();

            return new DifficultySelectionPresenter(this, screenManager, sheetManager, scoreManager,
                difficultySelectionStorage, eventManager, featureDiscoveryManager, localizationManager, blurManager,
                qualityManager, globalInputManager, _textBottomBarLockedColor);
        }
    }
}
