/*
 * Central navigation contract: each screen is shown or hidden through its own call that takes a
 * transition orientation. Screens that need context get it as arguments, such as sheet, difficulty
 * and mode for play, a store origin, a track id or a selection callback. Defaults differ from
 * screen to screen, so a caller that omits the orientation gets whatever that method declares.
 */
using DrumsScripts.InHouseAds;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.Training;
using System;

namespace DrumsScripts.Screen
{
    public interface ScreenManager
    {
        void ShowCatalogueScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideCatalogueScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        /// <summary>
        /// Opens play for one sheet at one difficulty; if gameMode is omitted, NormalGame is used.
        /// </summary>
        void ShowDrumsScreen(
            Sheet.Sheet sheet,
            SheetDifficulty sheetDifficulty,
            GameMode gameMode = GameMode.NormalGame,
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom
        );

        /// <summary>
        /// Defaults to None, unlike the Bottom used by ShowDrumsScreen, so omitting the argument
        /// hides the screen with a different orientation than it was shown with.
        /// </summary>
        void HideDrumsScreen(
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None);

        /// <summary>
        /// Also takes a game mode, defaulting to NormalGame just as ShowDrumsScreen does.
        /// </summary>
        void ShowDifficultySelectionScreen(Sheet.Sheet sheet, GameMode gameMode = GameMode.NormalGame, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void ShowFreeStyleScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideFreeStyleScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        /// <summary>
        /// origin records which entry point opened the store, such as a nav bar or a locked item.
        /// </summary>
        void ShowStoreScreen(StoreOpeningOrigin origin, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideStoreScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
        
        /// <summary>
        /// Store page for a single track, picked by its id string.
        /// </summary>
        void ShowTrackStoreScreen(string trackId, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideTrackStoreScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void ShowDrumSelectionScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideDrumSelectionScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        /// <summary>
        /// The loader's show and hide both default to None.
        /// </summary>
        void ShowLoaderScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None);

        void HideLoaderScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None);

        /// <summary>
        /// Defaults to None, though UnlockDialogScreen.Show defaults to Bottom. C# takes an
        /// optional value from the declaration a call is compiled against, so a call through this
        /// interface passes None.
        /// </summary>
        void ShowUnlockDialogScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None);

        /// <summary>
        /// The same split applies here: None in this interface, Left in RatingDialogScreen.Show.
        /// </summary>
        void ShowRatingDialogScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.None);

        void ShowMonitoringScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void ShowSettingsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideSettingsScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
        
        void HideResultScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        /// <summary>
        /// The callback receives a string when a sheet is chosen from the free-style catalogue.
        /// </summary>
        void ShowFreeStyleCatalogue(Action<string> onSheetSelectedCallback, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideFreeStyleCatalogue(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        /// <summary>
        /// Takes no orientation; its paired hide is named HideBlackStartScreen.
        /// </summary>
        void ShowBlackStartingScreen();

        void HideBlackStartScreen();

        void ShowOnBoardingInactivityPopupScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideOnBoardingInactivityPopupScreen(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
        
        void ShowInHouseAds(InHouseAdsPlacement inHouseAdsPlacement, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
    }
}
