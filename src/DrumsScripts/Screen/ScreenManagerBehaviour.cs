/*
 * Forwards every Show and Hide call to a ScreenManagerImpl, after supplying it with screens from
 * the Inspector. Awake checks the serialized references and gives the seven screens already in the
 * scene to the ScreenManagerImpl constructor, so it must run before any other call. The remaining
 * screens are prefabs that are cloned lazily on their first Show, wired to a camera and registered
 * through a Set method. One bool per prefab makes each clone happen at most once. Hide calls never
 * clone, so hiding a lazy screen before its first Show reaches a ScreenManagerImpl that does not
 * have that screen.
 */
using DrumsScripts.Blur;
using DrumsScripts.Catalogue;
using DrumsScripts.Common;
using DrumsScripts.DifficultySelection;
using DrumsScripts.DrumSelection;
using DrumsScripts.FreeStyle;
using DrumsScripts.FreeStyleCatalogue;
using DrumsScripts.InGame;
using DrumsScripts.InHouseAds;
using DrumsScripts.Monitoring;
using DrumsScripts.OnBoardingInactivityPopup;
using DrumsScripts.Rating.Dialog;
using DrumsScripts.Result;
using DrumsScripts.Settings;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.TrackStore;
using DrumsScripts.Training;
using DrumsScripts.UnlockDialog;
using UnityEngine;
using UnityEngine.Serialization;

namespace DrumsScripts.Screen {

    public class ScreenManagerBehaviour : MonoBehaviour, ScreenManager {
        /// <summary>
        /// Prefabs under this header are cloned on the first call of the matching Show method,
        /// never in Awake.
        /// </summary>
        [Header("Prefabs")]
        [SerializeField] private GameObject _trackStoreScreenPrefab;
        [SerializeField] private GameObject _catalogueScreenPrefab;
        [SerializeField] private GameObject _loaderScreenPrefab;
        [SerializeField] private GameObject _ratingScreenPrefab;
        [SerializeField] private GameObject _settingsScreenPrefab;
        [SerializeField] private GameObject _blackStartScreenPrefab;

        [Header("SceneObject")]
        [FormerlySerializedAs("_drumsScreenBehaviour")]
        [SerializeField]
        private InGameScreenBehaviour _inGameScreenBehaviour;
        [SerializeField]
        private FreeStyleScreen _freeStyleScreen;
        /// <summary>
        /// This field and the inactivity popup, store and in-house ads fields below are used as
        /// prefabs. Their gameObject is cloned on the first Show, and only the clone's component is
        /// registered, so the serialized object itself is never shown.
        /// </summary>
        [SerializeField]
        private FreeStyleCatalogueScreenBehavior _freeStyleCatalogueScreenBehaviorPrefab;
        [SerializeField]
        private DrumSelectionScreen _drumSelection;
        [SerializeField]
        private DifficultySelectionScreenBehaviour _difficultySelection;
        [SerializeField]
        private UnlockDialogScreenBehaviour _unlockDialogScreenBehaviour;
        [SerializeField]
        private MonitoringScreen _monitoringScreen;
        [SerializeField]
        private ResultScreen _resultScreen;
        [SerializeField]
        private OnBoardingInactivityPopupScreenBehavior _onBoardingInactivityPopupScreenPrefab;
        [SerializeField]
        private StoreScreen _storeScreenPrefab;
        [SerializeField]
        private InHouseAdsScreen _inHouseAdsScreenPrefab;
        

        /// <summary>
        /// These cameras become the worldCamera of cloned canvases. The menu camera is used for the
        /// store, track store, loader, rating, settings and black start screens. The drums camera
        /// is used for the catalogue, free-style catalogue, inactivity popup and in-house ads
        /// screens.
        /// </summary>
        [SerializeField]
        private Camera _menuCamera;
        [SerializeField]
        private Camera _drumsCamera;
        /// <summary>
        /// Handed to the BlurImage inside the settings screen clone.
        /// </summary>
        [SerializeField]
        private CameraBlur _blurCamera;


        /// <summary>
        /// There is one flag per lazily cloned prefab. Each turns true only after its clone is
        /// registered with _screenManagerImpl and is never reset here, so every later Show reuses
        /// the same instance.
        /// </summary>
        private bool _ratingDialogScreenInstantiated = false;
        private bool _settingsScreenBehaviourInstantiated = false;
        private bool _storeScreenInstantiated = false;
        private bool _trackStoreScreenInstantiated = false;
        private bool _catalogueScreenInstantiated = false;
        private bool _freeStyleCatalogueScreenInstantiated = false;
        private bool _loaderScreenInstantiated = false;
        private bool _blackStartScreenInstantiated = false;
        private bool _inactivityPopupScreenBehaviorInstantiated = false;
        private bool _inHouseAdsScreenInstantiated = false;

        /// <summary>
        /// Created in Awake and dereferenced by every public method, so a call that arrives before
        /// Awake fails with a NullReferenceException.
        /// </summary>
        private ScreenManagerImpl _screenManagerImpl;

        /// <summary>
        /// Checks the fourteen component and camera references, then builds the ScreenManagerImpl
        /// from the screens that live in the scene.
        /// </summary>
        void Awake () {
            Precondition.CheckNotNull(_inGameScreenBehaviour);
            Precondition.CheckNotNull(_freeStyleScreen);
            Precondition.CheckNotNull(_freeStyleCatalogueScreenBehaviorPrefab);
            Precondition.CheckNotNull(_drumSelection);
            Precondition.CheckNotNull(_difficultySelection);
            Precondition.CheckNotNull(_unlockDialogScreenBehaviour);
            Precondition.CheckNotNull(_monitoringScreen);
            Precondition.CheckNotNull(_resultScreen);
            Precondition.CheckNotNull(_onBoardingInactivityPopupScreenPrefab);
            Precondition.CheckNotNull(_storeScreenPrefab);
            Precondition.CheckNotNull(_inHouseAdsScreenPrefab);
            Precondition.CheckNotNull(_menuCamera);
            Precondition.CheckNotNull(_drumsCamera);
            Precondition.CheckNotNull(_blurCamera);

            // Only these seven screens are given at construction. The others reach the
            // ScreenManagerImpl later through its Set methods as they are cloned.
            _screenManagerImpl = new ScreenManagerImpl(
                _inGameScreenBehaviour, 
                _difficultySelection,
                _freeStyleScreen,
                _drumSelection,
                _unlockDialogScreenBehaviour,
                _monitoringScreen,
                _resultScreen
            );
        }

        /// <summary>
        /// On the first call, clones the catalogue prefab with the drums camera and registers its
        /// CatalogueScreen component; every call then shows it. Example: three calls give one clone
        /// and three Show calls.
        /// </summary>
        public void ShowCatalogueScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
             if (!_catalogueScreenInstantiated) {
                GameObject screenGameObject = InitScreenGameObject(_catalogueScreenPrefab, _drumsCamera);
                CatalogueScreen screen = screenGameObject.GetComponent<CatalogueScreen>();
                _screenManagerImpl.SetCatalogueScreen(screen);

                _catalogueScreenInstantiated = true;
            }
            _screenManagerImpl.ShowCatalogueScreen(orientation);
        }

        /// <summary>
        /// Does not clone. If ShowCatalogueScreen has never run, the ScreenManagerImpl has no
        /// catalogue screen and throws.
        /// </summary>
        public void HideCatalogueScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideCatalogueScreen(orientation);
        }

        public void ShowDrumsScreen(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, GameMode gameMode, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.ShowDrumsScreen(sheet, sheetDifficulty, gameMode, orientation);
        }

        public void HideDrumsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            _screenManagerImpl.HideDrumsScreen(orientation);
        }

        /// <summary>
        /// gameMode has no default here, unlike the ScreenManagerImpl method, so callers that hold
        /// this class must pass it.
        /// </summary>
        public void ShowDifficultySelectionScreen(Sheet.Sheet sheet, GameMode gameMode, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.ShowDifficultySelectionScreen(sheet, gameMode, orientation);
        }

        public void ShowFreeStyleScreen (ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.ShowFreeStyleScreen(orientation);
        }

        public void HideFreeStyleScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideFreeStyleScreen(orientation);
        }

        /// <summary>
        /// The store prefab field is a StoreScreen component. Its gameObject is cloned with the
        /// menu camera, and origin is forwarded on every call.
        /// </summary>
        public void ShowStoreScreen(StoreOpeningOrigin origin, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (!_storeScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_storeScreenPrefab.gameObject, _menuCamera);
                StoreScreen screen = screenGameObject.GetComponent<StoreScreen>();
                _screenManagerImpl.SetStoreScreen(screen);

                _storeScreenInstantiated = true;
            }
            _screenManagerImpl.ShowStoreScreen(origin, orientation);
        }

        /// <summary>
        /// The clone is made on the first call, whatever trackId that call carries. Later calls
        /// reuse it and only pass their new trackId through.
        /// </summary>
        public void ShowTrackStoreScreen(string trackId, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (!_trackStoreScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_trackStoreScreenPrefab, _menuCamera);
                TrackStoreScreen screen = screenGameObject.GetComponent<TrackStoreScreen>();
                _screenManagerImpl.SetTrackStoreScreen(screen);

                _trackStoreScreenInstantiated = true;
            }
            _screenManagerImpl.ShowTrackStoreScreen(trackId, orientation);
        }

        /// <summary>
        /// The store and track store Hide methods do not clone, so they throw in the
        /// ScreenManagerImpl until the matching Show has run once.
        /// </summary>
        public void HideStoreScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideStoreScreen(orientation);
        }

        public void HideTrackStoreScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideTrackStoreScreen(orientation);
        }

        public void ShowDrumSelectionScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.ShowDrumSelectionScreen(orientation);
        }

        public void HideDrumSelectionScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideDrumSelectionScreen(orientation);
        }

        /// <summary>
        /// The loader prefab is registered through its generic ScreenBehaviour component and is not
        /// given a dedicated screen type.
        /// </summary>
        public void ShowLoaderScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (!_loaderScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_loaderScreenPrefab, _menuCamera);
                ScreenBehaviour screen = screenGameObject.GetComponent<ScreenBehaviour>();

                _screenManagerImpl.SetLoaderScreen(screen);

                _loaderScreenInstantiated = true;
            }
            _screenManagerImpl.ShowLoaderScreen(orientation);
        }

        public void HideLoaderScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            _screenManagerImpl.HideLoaderScreen(orientation);
        }

        public void ShowUnlockDialogScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            _screenManagerImpl.ShowUnlockDialogScreen(orientation);
        }

        /// <summary>
        /// The RatingDialogScreenBehaviour component is handed to SetRationDialogScreen, which
        /// stores it as a plain Screen.
        /// </summary>
        public void ShowRatingDialogScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (!_ratingDialogScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_ratingScreenPrefab, _menuCamera);
                RatingDialogScreenBehaviour screen = screenGameObject.GetComponent<RatingDialogScreenBehaviour>();

                _screenManagerImpl.SetRationDialogScreen(screen);

                _ratingDialogScreenInstantiated = true;
            }
            _screenManagerImpl.ShowRatingDialogScreen(orientation);
        }

        public void ShowMonitoringScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.ShowMonitoringScreen(orientation);

        }

        /// <summary>
        /// Besides the usual cloning, this points the first BlurImage found in the clone at
        /// _blurCamera before registering the screen. If the clone has no BlurImage, that
        /// assignment throws before the flag is set, so a later call clones the prefab again.
        /// </summary>
        public void ShowSettingsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            if (!_settingsScreenBehaviourInstantiated) {
                var screenGameObject = InitScreenGameObject(_settingsScreenPrefab, _menuCamera);
                SettingsScreenBehaviour screen = screenGameObject.GetComponent<SettingsScreenBehaviour>();
                var blurImage = screenGameObject.GetComponentInChildren<BlurImage>();
                blurImage.cameraBlur = _blurCamera;

                _screenManagerImpl.SetSettingsScreen(screen);

                _settingsScreenBehaviourInstantiated = true;
            }

            _screenManagerImpl.ShowSettingsScreen(orientation);
        }

        public void HideSettingsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None) {
            _screenManagerImpl.HideSettingsScreen(orientation);
        }

        public void HideResultScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideResultScreen(orientation);
        }

        /// <summary>
        /// The selection callback is not kept here; it is forwarded on every call. The clone uses
        /// the drums camera.
        /// </summary>
        public void ShowFreeStyleCatalogue(System.Action<string> onSheetSelectedCallback, 
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (! _freeStyleCatalogueScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_freeStyleCatalogueScreenBehaviorPrefab.gameObject, _drumsCamera);
                FreeStyleCatalogueScreenBehavior screen = screenGameObject.GetComponent<FreeStyleCatalogueScreenBehavior>();
                _screenManagerImpl.SetFreeStyleCatalogueScreen(screen);

                _freeStyleCatalogueScreenInstantiated = true;
            }

            _screenManagerImpl.ShowFreeStyleCatalogue(onSheetSelectedCallback, orientation);
        }

        public void HideFreeStyleCatalogue(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideFreeStyleCatalogue(orientation);
        }

        /// <summary>
        /// Takes no orientation, because the ScreenManagerImpl always shows and hides this screen
        /// with None.
        /// </summary>
        public void ShowBlackStartingScreen() {
            if (!_blackStartScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_blackStartScreenPrefab, _menuCamera);
                ScreenBehaviour screen = screenGameObject.GetComponent<ScreenBehaviour>();
                _screenManagerImpl.SetBlackStartScreen(screen);

                _blackStartScreenInstantiated = true;
            }
            _screenManagerImpl.ShowBlackStartingScreen();
        }

        /// <summary>
        /// Reaches a ScreenManagerImpl method that has no null check, so calling this before
        /// ShowBlackStartingScreen ends in a NullReferenceException rather than a descriptive
        /// Exception.
        /// </summary>
        public void HideBlackStartScreen() {
            _screenManagerImpl.HideBlackStartScreen();
        }

        /// <summary>
        /// Cloned with the drums camera and registered through SetInactivityPopupScreen, which
        /// stores it as a plain Screen.
        /// </summary>
        public void ShowOnBoardingInactivityPopupScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (!_inactivityPopupScreenBehaviorInstantiated) {
                var screenGameObject = InitScreenGameObject(
                    _onBoardingInactivityPopupScreenPrefab.gameObject, _drumsCamera);
                OnBoardingInactivityPopupScreenBehavior screen =
                    screenGameObject.GetComponent<OnBoardingInactivityPopupScreenBehavior>();
                _screenManagerImpl.SetInactivityPopupScreen(screen);

                _inactivityPopupScreenBehaviorInstantiated = true;
            }

            _screenManagerImpl.ShowOnBoardingInactivityPopupScreen(orientation);
        }

        public void HideOnBoardingInactivityPopupScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            _screenManagerImpl.HideOnBoardingInactivityPopupScreen(orientation);
        }

        /// <summary>
        /// inHouseAdsPlacement is forwarded to the screen on every call. Only the first call clones
        /// the prefab, using the drums camera.
        /// </summary>
        public void ShowInHouseAds(InHouseAdsPlacement inHouseAdsPlacement, 
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom) {
            if (!_inHouseAdsScreenInstantiated) {
                var screenGameObject = InitScreenGameObject(_inHouseAdsScreenPrefab.gameObject, _drumsCamera);
                var screen = screenGameObject.GetComponent<InHouseAdsScreen>();
                _screenManagerImpl.SetInHouseAdsScreen(screen);

                _inHouseAdsScreenInstantiated = true;
            }

            _screenManagerImpl.ShowInHouseAds(inHouseAdsPlacement, orientation);
        }

        /// <summary>
        /// Clones the prefab and sets worldCamera on the first Canvas that GetComponentInChildren
        /// finds, checking the clone's root and then its children. A prefab with no Canvas leaves
        /// canvas null, so the assignment throws after the clone already exists in the scene.
        /// </summary>
        private static GameObject InitScreenGameObject (GameObject prefab, Camera camera) {
            GameObject duplicated = Instantiate(prefab);

            Canvas canvas = duplicated.GetComponentInChildren<Canvas>();
            canvas.worldCamera = camera;

            return duplicated;
        }
    }

}
