/*
 * Drives the difficulty-selection overlay for one sheet and game mode. OnShown fills the view with
 * each difficulty's colour, best score, star rating and perfect-note percentage, and greys out
 * Medium or Hard when the sheet manager reports them locked. A difficulty click hides the result
 * and catalogue screens, opens the drums screen at that difficulty and hides the overlay; when the
 * stored last choice changes, it also sends a difficulty-changed event. OnStart and OnDestroy pair
 * a quality-change subscription and a back-press listener, while OnShown and OnHiden pair a blur
 * registration. The sheet and mode stored by OnShown must be set before any click handler runs,
 * and each handler checks this.
 */
using System;
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.Event;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Quality;
using DrumsScripts.Score;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Training;
using UnityEngine;

namespace DrumsScripts.DifficultySelection
{
    public class DifficultySelectionPresenter : OnBackPressedListener
    {
        /// <summary>
        /// View contract implemented by the screen behaviour; every visual change made here goes
        /// through it.
        /// </summary>
        private readonly DifficultySelectionView _view;
        private readonly ScreenManager _screenManager;
        private readonly SheetManager _sheetManager;
        private readonly ScoreManager _scoreManager;
        /// <summary>
        /// Holds the last chosen difficulty across sessions; here it only decides whether a
        /// difficulty-changed event is due.
        /// </summary>
        private readonly DifficultySelectionStorage _difficultySelectionStorage;
        private readonly EventManager _eventManager;
        private readonly FeatureDiscoveryManager _featureDiscoveryManager;
        private readonly LocalizationManager _localizationManager;
        private readonly BlurManager _blurManager;
        private readonly QualityManager _qualityManager;
        private readonly GlobalInputManager _globalInputManager;
        /// <summary>
        /// Colour given to the Medium or Hard stars while that difficulty is locked, in place of
        /// the sheet manager's difficulty colour.
        /// </summary>
        private readonly Color _textBottomBarLockedColor;

        /// <summary>
        /// Both are set by OnShown and read by the click handlers, which check them before use.
        /// </summary>
        private Sheet.Sheet _sheet;
        private GameMode _gameMode;

        /// <summary>
        /// Every dependency is checked non-null before being stored; the presenter creates none of
        /// them itself.
        /// </summary>
        public DifficultySelectionPresenter(DifficultySelectionView view, ScreenManager screenManager,
            SheetManager sheetManager, ScoreManager scoreManager,
            DifficultySelectionStorage difficultySelectionStorage, EventManager eventManager,
            FeatureDiscoveryManager featureDiscoveryManager, LocalizationManager localizationManager,
            BlurManager blurManager, QualityManager qualityManager, GlobalInputManager globalInputManager,
            Color textBottomBarLockedColor)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(sheetManager);
            Precondition.CheckNotNull(scoreManager);
            Precondition.CheckNotNull(difficultySelectionStorage);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(featureDiscoveryManager);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(blurManager);
            Precondition.CheckNotNull(qualityManager);
            Precondition.CheckNotNull(globalInputManager);
            Precondition.CheckNotNull(textBottomBarLockedColor);
            _view = view;
            _screenManager = screenManager;
            _sheetManager = sheetManager;
            _scoreManager = scoreManager;
            _difficultySelectionStorage = difficultySelectionStorage;
            _eventManager = eventManager;
            _featureDiscoveryManager = featureDiscoveryManager;
            _localizationManager = localizationManager;
            _textBottomBarLockedColor = textBottomBarLockedColor;
            _blurManager = blurManager;
            _qualityManager = qualityManager;
            _globalInputManager = globalInputManager;
        }

        /// <summary>
        /// Reports whether this screen took the press. While showing or shown, the press closes the
        /// screen. During the hide animation it is swallowed without calling Quit again. Once the
        /// screen is hidden it returns false, so other listeners can act.
        /// </summary>
        public bool OnBackPressed()
        {
            switch (_view.GetScreenVisibility())
            {
                case ScreenBehaviour.Visibility.Showing:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Shown:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Hiding:
                    return true;
                case ScreenBehaviour.Visibility.Hidden:
                    return false;
                default:
                    // Any other Visibility value is treated as a programming error.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Subscribes to quality changes, applies the current quality once so the background is
        /// right before any change arrives, then registers for back presses at navigation priority.
        /// </summary>
        public void OnStart()
        {
            _qualityManager.QualityChangedEvent += QualityManagerOnQualityChangedEvent;
            SyncBackgroundVisibility();
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
        }

        public void OnDestroy()
        {
            // Undoes both registrations from OnStart so the managers keep no reference to a
            // destroyed presenter.
            _qualityManager.QualityChangedEvent -= QualityManagerOnQualityChangedEvent;
            _globalInputManager.RemoveOnBackPressedListeners(this);
        }

        public void OnHiden()
        {
            // Called as the hide animation starts, and releases the blur registered in OnShown.
            _blurManager.UnRegisterBlur(_view);
        }

        public void OnShown(Sheet.Sheet sheet, GameMode gameMode)
        {
            // Stores the sheet and mode for the later click handlers, registers for back presses
            // and blur, then fills the view.
            Precondition.CheckNotNull(sheet);
            Precondition.CheckNotNull(gameMode);
            string sheetId = sheet.GetId();

            _sheet = sheet;
            _gameMode = gameMode;
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
            _blurManager.RegisterBlur(_view);

            string sheetTitle = _sheet.GetTitle();
            _view.DisplaySheetTitle(sheetTitle);
            _view.DisplaySheetStyle(_sheet.GetSubtitle());

            // Difficulty colours come from the sheet manager; Medium and Hard use theirs only when
            // unlocked.
            Color easyColor = _sheetManager.GetColor(SheetDifficulty.Easy);
            Color mediumColor = _sheetManager.GetColor(SheetDifficulty.Medium);
            Color hardColor = _sheetManager.GetColor(SheetDifficulty.Hard);

            // Best scores are read for all three difficulties, though a locked difficulty's score
            // is not displayed.
            int highScoreEasy = _scoreManager.GetBestScoreForSheetId(sheetId, SheetDifficulty.Easy);
            int highScoreMedium = _scoreManager.GetBestScoreForSheetId(sheetId, SheetDifficulty.Medium);
            int highScoreHard = _scoreManager.GetBestScoreForSheetId(sheetId, SheetDifficulty.Hard);

            // The best perfect-note value is scaled by 100 and truncated by the int cast, so a
            // returned 0.876 shows as 87, not 88.
            int highestPerfectNotePercentEasy =
                (int) (_scoreManager.GetBestPerfectNotePercentForSheetId(sheetId, SheetDifficulty.Easy) * 100);
            int highestPerfectNotePercentMedium =
                (int) (_scoreManager.GetBestPerfectNotePercentForSheetId(sheetId, SheetDifficulty.Medium) * 100);
            int highestPerfectNotePercentHard =
                (int) (_scoreManager.GetBestPerfectNotePercentForSheetId(sheetId, SheetDifficulty.Hard) * 100);

            // Easy has no lock check, so its colour, stars, score and percent are written on every
            // show.
            float numberOfStarEasy =
                _scoreManager.ComputeStarsForSheetAndScore(_sheet, SheetDifficulty.Easy, highScoreEasy);

            _view.ApplyEasyColor(easyColor);
            _view.DisplayHighScoreEasy(FormatHighScore(highScoreEasy));
            _view.DisplayStarsEasy(numberOfStarEasy);
            _view.DisplayPerfectNotePercentEasy(FormatPerfectNotePercent(highestPerfectNotePercentEasy));

            // A locked Medium shows its lock container and the locked colour. Its stars, score and
            // percent are not written in that case, so those parts keep whatever the view last
            // held.
            bool lockMedium = _sheetManager.IsSheetDifficultyLocked(SheetDifficulty.Medium, sheet);
            if (lockMedium)
            {
                _view.ShowMediumLocked();
                _view.ApplyMediumColor(_textBottomBarLockedColor);
            }
            else
            {
                _view.HideMediumLocked();
                _view.ApplyMediumColor(mediumColor);

                float numberOfStarMedium =
                    _scoreManager.ComputeStarsForSheetAndScore(_sheet, SheetDifficulty.Medium, highScoreMedium);
                _view.DisplayStarsMedium(numberOfStarMedium);
                _view.DisplayHighScoreMedium(FormatHighScore(highScoreMedium));
                _view.DisplayPerfectNotePercentMedium(FormatPerfectNotePercent(highestPerfectNotePercentMedium));
            }

            // Hard follows the same lock rule as Medium.
            bool lockHard = _sheetManager.IsSheetDifficultyLocked(SheetDifficulty.Hard, sheet);
            if (lockHard)
            {
                _view.ShowHardLocked();
                _view.ApplyHardColor(_textBottomBarLockedColor);
            }
            else
            {
                _view.HideHardLocked();
                _view.ApplyHardColor(hardColor);
                float numberOfStarHard =
                    _scoreManager.ComputeStarsForSheetAndScore(_sheet, SheetDifficulty.Hard, highScoreHard);
                _view.DisplayStarsHard(numberOfStarHard);
                _view.DisplayHighScoreHard(FormatHighScore(highScoreHard));
                _view.DisplayPerfectNotePercentHard(FormatPerfectNotePercent(highestPerfectNotePercentHard));
            }

            // While the difficulty-selection feature is still to be discovered, the Easy card
            // plays its highlight animation; OnEasyClicked ends it.
            if (_featureDiscoveryManager.GetDiscoveryState(Feature.DifficultySelection) ==
                DiscoveryState.ToDiscover)
            {
                _view.HighlightEasyMode(true);
            }
        }

        /// <summary>
        /// Runs once the show transition completes, and swaps the drums screen for the catalogue
        /// with no transition.
        /// </summary>
        public void OnShowAnimationEnd()
        {
            _screenManager.HideDrumsScreen(ScreenTransitionOrientation.None);
            _screenManager.ShowCatalogueScreen(ScreenTransitionOrientation.None);
        }

        public void OnEasyClicked()
        {
            // OnShown must have run first; these checks fail otherwise.
            Precondition.CheckNotNull(_sheet);
            Precondition.CheckNotNull(_gameMode);

            // Only picking Easy marks the feature discovered and stops the highlight; Medium and
            // Hard leave the discovery state as it is.
            if (_featureDiscoveryManager.GetDiscoveryState(Feature.DifficultySelection) ==
                DiscoveryState.ToDiscover)
            {
                _featureDiscoveryManager.MarkFeatureAsDiscovered(Feature.DifficultySelection);
                _view.HighlightEasyMode(false);
            }

            // Result and catalogue are hidden, the drums screen is shown from the bottom at Easy,
            // and then this overlay hides.
            _screenManager.HideResultScreen(ScreenTransitionOrientation.None);
            _screenManager.HideCatalogueScreen(ScreenTransitionOrientation.None);
            _screenManager.ShowDrumsScreen(_sheet, SheetDifficulty.Easy, _gameMode,
                ScreenTransitionOrientation.Bottom);
            _view.Hide();

            // Persists the choice and sends the event only when it differs from the stored one.
            SendDifficultyChangedIfNeeded(SheetDifficulty.Easy);
        }

        public void OnMediumClicked()
        {
            Precondition.CheckNotNull(_sheet);
            Precondition.CheckNotNull(_gameMode);

            // The lock is checked again at click time, so a click on a locked card does nothing.
            bool lockMedium = _sheetManager.IsSheetDifficultyLocked(SheetDifficulty.Medium, _sheet);
            if (lockMedium)
            {
                return;
            }

            _screenManager.HideResultScreen(ScreenTransitionOrientation.None);
            _screenManager.HideCatalogueScreen(ScreenTransitionOrientation.None);
            _screenManager.ShowDrumsScreen(_sheet, SheetDifficulty.Medium, _gameMode,
                ScreenTransitionOrientation.Bottom);
            _view.Hide();

            SendDifficultyChangedIfNeeded(SheetDifficulty.Medium);
        }

        public void OnHardClicked()
        {
            Precondition.CheckNotNull(_sheet);
            Precondition.CheckNotNull(_gameMode);

            // Same click-time lock check as Medium, applied to Hard.
            bool lockHard = _sheetManager.IsSheetDifficultyLocked(SheetDifficulty.Hard, _sheet);
            if (lockHard)
            {
                return;
            }

            _screenManager.HideResultScreen(ScreenTransitionOrientation.None);
            _screenManager.HideCatalogueScreen(ScreenTransitionOrientation.None);
            _screenManager.ShowDrumsScreen(_sheet, SheetDifficulty.Hard, _gameMode,
                ScreenTransitionOrientation.Bottom);
            _view.Hide();

            SendDifficultyChangedIfNeeded(SheetDifficulty.Hard);
        }

        public void OnBackClicked()
        {
            Quit();
        }

        private void Quit()
        {
            _view.Hide();
        }

        /// <summary>
        /// The previous value is read before the setter overwrites it, so the event can carry both.
        /// For example, with Easy stored, picking Medium sends (Easy, Medium) and saves Medium;
        /// picking Medium again returns false and sends nothing.
        /// </summary>
        private void SendDifficultyChangedIfNeeded(SheetDifficulty selectedSheetDifficulty)
        {
            SheetDifficulty lastSelected = _difficultySelectionStorage.GetLastSheetDifficultySelected();
            bool hasSet = _difficultySelectionStorage.SetLastSheetDifficultySelected(selectedSheetDifficulty);
            if (hasSet)
            {
                _eventManager.SendDifficultyChanged(lastSelected, selectedSheetDifficulty);
            }
        }

        private void QualityManagerOnQualityChangedEvent()
        {
            SyncBackgroundVisibility();
        }

        /// <summary>
        /// Exactly one of the two backgrounds is active for Low or High quality; any other quality
        /// value throws.
        /// </summary>
        private void SyncBackgroundVisibility()
        {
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

        /// <summary>
        /// Builds rich text: the number in bold, then the localized points label in upper case
        /// using the current culture. For example, 1200 gives "&lt;b&gt;1200&lt;/b&gt; " followed
        /// by the label.
        /// </summary>
        private string FormatHighScore(int highScore)
        {
            return "<b>" + highScore + "</b> " +
                   _localizationManager.GetLocalizedValue("difficulty_selection_pts").ToUpper();
        }

        /// <summary>
        /// Joins the truncated percent, a percent sign and the localized perfect-notes label; for
        /// example, 87 gives "87% " followed by the label.
        /// </summary>
        private string FormatPerfectNotePercent(int perfectNotePercent)
        {
            return perfectNotePercent + "% " +
                   _localizationManager.GetLocalizedValue("difficulty_selection_perfect_notes");
        }
    }
}
