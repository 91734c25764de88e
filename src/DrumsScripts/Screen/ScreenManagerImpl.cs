/*
 * Holds the screens the app can display and turns each ScreenManager call into a Show or Hide on
 * one of them. The constructor requires seven screens and keeps them in readonly fields. The other
 * ten are late-bound and stay null until a Set method stores them, which ScreenManagerBehaviour
 * does on the first Show of each. Most methods for late-bound screens check for null and throw an
 * Exception naming the missing screen, while calls on constructor screens are forwarded directly.
 * Some calls carry extra data through: a sheet and difficulty, a store origin, a track id, a
 * selection callback or an ads placement.
 */
using DrumsScripts.Catalogue;
using DrumsScripts.Common;
using DrumsScripts.DifficultySelection;
using DrumsScripts.FreeStyleCatalogue;
using DrumsScripts.InGame;
using DrumsScripts.InHouseAds;
using DrumsScripts.OnBoardingInactivityPopup;
using DrumsScripts.Result;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.TrackStore;
using DrumsScripts.Training;
using DrumsScripts.UnlockDialog;
using System;

namespace DrumsScripts.Screen {
    public class ScreenManagerImpl : ScreenManager {
        /// <summary>
        /// These required screens are fixed for the object's lifetime, since they are readonly and
        /// only assigned in the constructor.
        /// </summary>
        private readonly InGameScreen _inGameScreen;
        private readonly DifficultySelectionScreen _difficultySelection;
        private readonly Screen _freeStyleScreen;
        private readonly Screen _drumSelectionScreen;
        private readonly UnlockDialogScreen _unlockDialogScreen;
        private readonly Screen _monitoringScreen;
        private readonly Screen _resultScreen;

        /// <summary>
        /// These late-bound screens are null until the matching Set call and are replaced if Set is
        /// called again.
        /// </summary>
        private Screen _catalogueScreen;
        private FreeStyleCatalogueScreenBehavior _freeStyleCatalogueScreen;
        private Screen _settingsScreen;
        private Screen _ratingDialogScreen;
        /// <summary>
        /// These two fields keep their concrete types, because the calls used on them below,
        /// ShowStoreWithOrigin and Show with a trackId, take extra arguments.
        /// </summary>
        private StoreScreen _drumStoreScreen;
        private TrackStoreScreen _drumTrackStoreScreen;
        private Screen _loaderScreen;
        private Screen _blackStartScreen;
        private Screen _inactivityPopupScreen;
        private InHouseAdsScreen _inHouseAdsScreen;

        /// <summary>
        /// Checks all seven arguments and then stores them. Nothing in this class can replace them
        /// afterwards.
        /// </summary>
        public ScreenManagerImpl(
            InGameScreen inGameScreen,
            DifficultySelectionScreen difficultySelection,
            Screen freeStyleScreen,
            Screen drumSelectionScreen,
            UnlockDialogScreen unlockDialogScreen,
            Screen monitoringScreen,
            Screen resultScreen
        ) {

            Precondition.CheckNotNull(inGameScreen);
            Precondition.CheckNotNull(difficultySelection);
            Precondition.CheckNotNull(freeStyleScreen);
            Precondition.CheckNotNull(drumSelectionScreen);
            Precondition.CheckNotNull(unlockDialogScreen);
            Precondition.CheckNotNull(monitoringScreen);
            Precondition.CheckNotNull(resultScreen);

            _inGameScreen = inGameScreen;
            _difficultySelection = difficultySelection;
            _freeStyleScreen = freeStyleScreen;
            _drumSelectionScreen = drumSelectionScreen;
            _unlockDialogScreen = unlockDialogScreen;
            _monitoringScreen = monitoringScreen;
            _resultScreen = resultScreen;
        }

        /// <summary>
        /// Throws instead of doing nothing when no catalogue screen is set. Through
        /// ScreenManagerBehaviour this can only happen if SetCatalogueScreen received null, because
        /// it is always called before the first Show.
        /// </summary>
        public void ShowCatalogueScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_catalogueScreen != null) {
                _catalogueScreen.Show(orientation);
            } else {
                throw new Exception("This class should have an instance of CatalogueScreen to be able to display it.");
            }
        }

        /// <summary>
        /// Uses the same null check and message as Show. It also fires when hiding happens before
        /// any Set call.
        /// </summary>
        public void HideCatalogueScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_catalogueScreen != null) {
                _catalogueScreen.Hide(orientation);
            } else {
                throw new Exception("This class should have an instance of CatalogueScreen to be able to display it.");
            }
        }

        /// <summary>
        /// Passes sheet, difficulty, mode and orientation unchanged to the in-game screen's own
        /// ShowDrumsScreen.
        /// </summary>
        public void ShowDrumsScreen(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, GameMode gameMode, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _inGameScreen.ShowDrumsScreen(sheet, sheetDifficulty, gameMode, orientation);
        }

        public void HideDrumsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            _inGameScreen.HideDrumsScreen(orientation);
        }

        /// <summary>
        /// gameMode falls back to NormalGame when a caller of this class leaves it out.
        /// </summary>
        public void ShowDifficultySelectionScreen(Sheet.Sheet sheet, GameMode gameMode = GameMode.NormalGame, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _difficultySelection.ShowDifficultySelectionScreen(sheet, gameMode, orientation);
        }

        /// <summary>
        /// Constructor screens are forwarded here without a null check.
        /// </summary>
        public void ShowFreeStyleScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _freeStyleScreen.Show(orientation);
        }

        public void HideFreeStyleScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _freeStyleScreen.Hide(orientation);
        }

        /// <summary>
        /// origin goes to ShowStoreWithOrigin instead of a plain Show, so the store screen receives
        /// it with each opening.
        /// </summary>
        public void ShowStoreScreen(StoreOpeningOrigin origin, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_drumStoreScreen != null) {
                _drumStoreScreen.ShowStoreWithOrigin(origin, orientation);
            } else {
                throw new Exception("This class should have an instance of DrumStoreScreen to be able to display it.");
            }
        }

        public void HideStoreScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_drumStoreScreen != null) {
                _drumStoreScreen.Hide(orientation);
            } else {
                throw new Exception("This class should have an instance of DrumStoreScreen to be able to hide it.");
            }
        }

        /// <summary>
        /// trackId reaches the track store's own Show overload. The same screen instance serves
        /// every track.
        /// </summary>
        public void ShowTrackStoreScreen(string trackId, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_drumTrackStoreScreen != null) {
                _drumTrackStoreScreen.Show(trackId, orientation);
            } else {
                throw new Exception("This class should have an instance of DrumTrackStoreScreen to be able to display it.");
            }
        }

        public void HideTrackStoreScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_drumTrackStoreScreen != null) {
                _drumTrackStoreScreen.Hide(orientation);
            } else {
                throw new Exception("This class should have an instance of DrumTrackStoreScreen to be able to hide it.");
            }
        }

        public void ShowDrumSelectionScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _drumSelectionScreen.Show(orientation);
        }

        public void HideDrumSelectionScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _drumSelectionScreen.Hide(orientation);
        }

        /// <summary>
        /// The loader and its Hide counterpart throw if SetLoaderScreen was never called or was
        /// given null.
        /// </summary>
        public void ShowLoaderScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (_loaderScreen != null) {
                _loaderScreen.Show(orientation);
            } else {
                throw new Exception("This class should have an instance of LoaderScreen to be able to display it.");
            }
        }

        public void HideLoaderScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (_loaderScreen != null) {
                _loaderScreen.Hide(orientation);
            } else {
                throw new Exception("This class should have an instance of LoaderScreen to be able to display it.");
            }
        }

        public void ShowUnlockDialogScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            _unlockDialogScreen.Show(orientation);
        }

        public void ShowRatingDialogScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (_ratingDialogScreen != null) {
                _ratingDialogScreen.Show(orientation);
            } else {
                throw new Exception("This class should have an instance of RatingDialogScreen to be able to display it.");
            }
        }

        public void ShowMonitoringScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _monitoringScreen.Show(orientation);
        }

        /// <summary>
        /// Both settings methods check the same field and throw the same message when it is null,
        /// for hiding as well as showing.
        /// </summary>
        public void ShowSettingsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (_settingsScreen != null) {
                _settingsScreen.Show(orientation);
            } else {
                throw new Exception("This class should have an instance of SettingsScreenBehaviour to be able to display it.");
            }
        }

        public void HideSettingsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (_settingsScreen != null) {
                _settingsScreen.Hide(orientation);
            } else {
                throw new Exception("This class should have an instance of SettingsScreenBehaviour to be able to display it.");
            }
        }

        public void HideResultScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _resultScreen.Hide(orientation);
        }

        /// <summary>
        /// The null check runs first. The callback is then handed to the free-style catalogue
        /// screen on every call, so that screen receives whichever callback the latest caller
        /// passed.
        /// </summary>
        public void ShowFreeStyleCatalogue(Action<String> onSheetSelectedCallback, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_freeStyleCatalogueScreen == null) {
                throw new Exception("This class should have an instance of FreeStyleCatalogueScreen to be able to display it.");
            }
            _freeStyleCatalogueScreen.ShowFreeStyleCatalogue(onSheetSelectedCallback, orientation);
        }

        public void HideFreeStyleCatalogue(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (_freeStyleCatalogueScreen == null) {
                throw new Exception("This class should have an instance of FreeStyleCatalogueScreen to be able to display it.");
            }
            _freeStyleCatalogueScreen.Hide(orientation);
        }

        /// <summary>
        /// Always uses None and has no null check. If SetBlackStartScreen was never called, this
        /// and HideBlackStartScreen throw a NullReferenceException instead of the descriptive
        /// Exception used elsewhere.
        /// </summary>
        public void ShowBlackStartingScreen() {
            _blackStartScreen.Show(ScreenTransitionOrientation.None);
        }

        public void HideBlackStartScreen() {
            _blackStartScreen.Hide(ScreenTransitionOrientation.None);
        }

        /// <summary>
        /// orientation has no default here, while ScreenManagerBehaviour supplies Bottom when its
        /// own callers omit it.
        /// </summary>
        public void ShowOnBoardingInactivityPopupScreen(ScreenTransitionOrientation orientation) {
            if (_inactivityPopupScreen != null) {
                _inactivityPopupScreen.Show(orientation);
            } else {
                throw new Exception("This class should have an instance of OnBoardingInactivityPopupScreenBehaviour to be able to display it.");
            }
        }

        public void HideOnBoardingInactivityPopupScreen(ScreenTransitionOrientation orientation) {
            if (_inactivityPopupScreen != null) {
                _inactivityPopupScreen.Hide(orientation);
            } else {
                throw new Exception("This class should have an instance of OnBoardingInactivityPopupScreenBehaviour to be able to display it.");
            }
        }

        /// <summary>
        /// Has no null check. Before SetInHouseAdsScreen, _inHouseAdsScreen is null and this call
        /// throws a NullReferenceException.
        /// </summary>
        public void ShowInHouseAds(InHouseAdsPlacement inHouseAdsPlacement, 
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _inHouseAdsScreen.Show(inHouseAdsPlacement, orientation);
        }
        
        /// <summary>
        /// Each Set method below stores its argument as is, null included, and replaces any earlier
        /// screen without hiding it.
        /// </summary>
        public void SetRationDialogScreen(Screen screen) {
            _ratingDialogScreen = screen;
        }

        public void SetSettingsScreen(Screen screen) {
            _settingsScreen = screen;
        }

        public void SetStoreScreen(StoreScreen screen) {
            _drumStoreScreen = screen;
        }

        public void SetTrackStoreScreen(TrackStoreScreen screen) {
            _drumTrackStoreScreen = screen;
        }

        public void SetCatalogueScreen (Screen screen) {
            _catalogueScreen = screen;
        }

        /// <summary>
        /// Takes the concrete FreeStyleCatalogueScreenBehavior, because ShowFreeStyleCatalogue with
        /// its callback is called on that type.
        /// </summary>
        public void SetFreeStyleCatalogueScreen (FreeStyleCatalogueScreenBehavior screen) {
            _freeStyleCatalogueScreen = screen;
        }

        public void SetLoaderScreen (Screen screen) {
            _loaderScreen = screen;
        }

        public void SetBlackStartScreen (Screen screen) {
            _blackStartScreen = screen;
        }

        public void SetInactivityPopupScreen (Screen screen) {
            _inactivityPopupScreen = screen;
        }

        public void SetInHouseAdsScreen(InHouseAdsScreen screen) {
            _inHouseAdsScreen = screen;
        }
    }
}
