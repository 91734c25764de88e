/*
 * Builds the screen manager and fills its private fields by name. Build puts a
 * ScreenManagerBehaviour on a new "ScreenManager" GameObject and gives it, through Blank.Set and a
 * field name string, the loader, catalogue, store, rating, settings and black start prefabs and
 * three cameras, then runs Catalogue.Configure. BuildScreens is a second step on that same
 * manager: it adds the in-scene screens and further prefabs, then runs the play, free style and
 * dialog configuration. Every screen goes through Screen or Prefab, which turn off its internal
 * canvas so that it starts hidden.
 */
using DrumsScripts.Blur;
using DrumsScripts.Catalogue;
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
using DrumsScripts.Screen;
using DrumsScripts.Settings;
using DrumsScripts.Store;
using DrumsScripts.TrackStore;
using DrumsScripts.UnlockDialog;
using UnityEngine;

namespace DrumsHost
{
    /// <summary>
    /// The screen manager with its scene screens and its screen prefabs.
    /// </summary>
    public static class ScreenManagers
    {
        public static ScreenManagerBehaviour Build()
        {
            // The returned manager is the object that every later Blank.Set call in this class
            // writes into, including the calls in BuildScreens.
            var manager = new GameObject("ScreenManager").AddComponent<ScreenManagerBehaviour>();
            // Each field name string has to match a field on ScreenManagerBehaviour exactly,
            // because the field is found by name and not checked by the compiler.
            Blank.Set(manager, "_trackStoreScreenPrefab", Prefab<TrackStoreScreen>("TrackStoreScreen").gameObject);
            Blank.Set(manager, "_catalogueScreenPrefab", Prefab<CatalogueScreen>("CatalogueScreen").gameObject);
            Blank.Set(manager, "_loaderScreenPrefab", Prefab<ScreenBehaviour>("LoaderScreen").gameObject);
            Blank.Set(manager, "_ratingScreenPrefab", Prefab<RatingDialogScreenBehaviour>("RatingDialogScreen").gameObject);
            // The settings prefab is kept in a local so that the "Blur" BlurImage can be made with
            // it as the second argument before the prefab is stored in the manager.
            var settings = Prefab<SettingsScreenBehaviour>("SettingsScreen");
            Blank.Make<BlurImage>("Blur", settings);
            Blank.Set(manager, "_settingsScreenPrefab", settings.gameObject);
            Blank.Set(manager, "_blackStartScreenPrefab", Prefab<ScreenBehaviour>("BlackStartScreen").gameObject);

            // The menu, drums and blur cameras are each made as their own object. The blur one is
            // a CameraBlur component, not a plain Camera.
            Blank.Set(manager, "_menuCamera", Blank.Make<Camera>("MenuCamera"));
            Blank.Set(manager, "_drumsCamera", Blank.Make<Camera>("DrumsCamera"));
            Blank.Set(manager, "_blurCamera", Blank.Make<CameraBlur>("BlurCamera"));
            // Catalogue.Configure runs only after every prefab and camera field above has been
            // set.
            Catalogue.Configure(manager);
            return manager;
        }

        // The scene's screens: roots that wake after the graph has made what they read.
        public static void BuildScreens(ScreenManagerBehaviour manager)
        {
            // Unlike Build, this method stores the screen components themselves, not their
            // gameObject.
            Blank.Set(manager, "_inGameScreenBehaviour", Screen<InGameScreenBehaviour>("InGameScreen"));
            Blank.Set(manager, "_freeStyleScreen", Screen<FreeStyleScreen>("FreeStyleScreen"));
            Blank.Set(manager, "_freeStyleCatalogueScreenBehaviorPrefab", Prefab<FreeStyleCatalogueScreenBehavior>("FreeStyleCatalogueScreen"));
            Blank.Set(manager, "_drumSelection", Screen<DrumSelectionScreen>("DrumSelectionScreen"));
            Blank.Set(manager, "_difficultySelection", Screen<DifficultySelectionScreenBehaviour>("DifficultySelectionScreen"));
            Blank.Set(manager, "_unlockDialogScreenBehaviour", Screen<UnlockDialogScreenBehaviour>("UnlockDialogScreen"));
            Blank.Set(manager, "_monitoringScreen", Screen<MonitoringScreen>("MonitoringScreen"));
            Blank.Set(manager, "_resultScreen", Screen<ResultScreen>("ResultScreen"));
            Blank.Set(manager, "_onBoardingInactivityPopupScreenPrefab", Prefab<OnBoardingInactivityPopupScreenBehavior>("OnBoardingInactivityPopupScreen"));
            Blank.Set(manager, "_storeScreenPrefab", Prefab<StoreScreen>("StoreScreen"));
            Blank.Set(manager, "_inHouseAdsScreenPrefab", Prefab<InHouseAdsScreen>("InHouseAdsScreen"));
            // The three Configure calls come last, so each one sees every field set above.
            PlayScreens.Configure(manager);
            FreeStyleScreens.Configure(manager);
            DialogScreens.Configure(manager);
        }

        // A screen of the scene, hidden until the screen manager shows it.
        public static T Screen<T>(string name) where T : ScreenBehaviour
        {
            // Blank.Make builds a new scene object. Prefab below uses Blank.Prefab for the same
            // job.
            var screen = Blank.Make<T>(name);
            ((Canvas)Blank.Get(screen, "_internalCanvas")).enabled = false;
            return screen;
        }

        /// <summary>
        /// Works like Screen but gets the screen from Blank.Prefab. The cast of "_internalCanvas"
        /// throws InvalidCastException if the field holds anything other than a Canvas. A null
        /// field fails with NullReferenceException when .enabled is set.
        /// </summary>
        public static T Prefab<T>(string name) where T : ScreenBehaviour
        {
            var screen = Blank.Prefab<T>(name);
            ((Canvas)Blank.Get(screen, "_internalCanvas")).enabled = false;
            return screen;
        }
    }
}
