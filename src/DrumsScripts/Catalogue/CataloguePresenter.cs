/*
 * Runs the catalogue screen: it builds the list of rows from the loaded sheets, inserting store
 * rows for users without a subscription, and keeps that list current as sheets load and purchases
 * unlock. It also dims parts of the view while the play-music feature is still to be discovered,
 * and handles back presses and navigation to other screens. Start must run before the events it
 * subscribes to can take effect, and OnDestroy removes every subscription made there.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.GlobalInput;
using DrumsScripts.Preview;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.UnlockDialog;
using UnityEngine;


namespace DrumsScripts.Catalogue
{
    public class CataloguePresenter : OnBackPressedListener
    {
        private readonly CatalogueView _view;
        private readonly ScreenManager _screenManager;
        private readonly SheetManager _sheetManager;
        private readonly PreviewManager _previewManager;
        private readonly UnlockDialogManager _unlockDialogManager;
        private readonly FeatureDiscoveryManager _featureDiscoveryManager;
        private readonly InAppManager _inAppManager;
        private readonly GlobalInputManager _globalInputManager;

        /// <summary>
        /// The subscription state used by the most recent Populate; it lets unlock events skip
        /// rebuilding the list when nothing relevant has changed.
        /// </summary>
        private bool _lastInAppSubscribeOnPopulate;

        public CataloguePresenter(CatalogueView view, ScreenManager screenManager, SheetManager sheetManager, PreviewManager previewManager, UnlockDialogManager unlockDialogManager, FeatureDiscoveryManager featureDiscoveryManager, InAppManager inAppManager, GlobalInputManager globalInputManager)
        {
            DrumsScripts.Common.Precondition.CheckNotNull(view);
            DrumsScripts.Common.Precondition.CheckNotNull(screenManager);
            DrumsScripts.Common.Precondition.CheckNotNull(sheetManager);
            DrumsScripts.Common.Precondition.CheckNotNull(previewManager);
            DrumsScripts.Common.Precondition.CheckNotNull(unlockDialogManager);
            DrumsScripts.Common.Precondition.CheckNotNull(featureDiscoveryManager);
            DrumsScripts.Common.Precondition.CheckNotNull(inAppManager);
            DrumsScripts.Common.Precondition.CheckNotNull(globalInputManager);
            this._view = view;
            this._screenManager = screenManager;
            this._sheetManager = sheetManager;
            this._previewManager = previewManager;
            this._unlockDialogManager = unlockDialogManager;
            this._featureDiscoveryManager = featureDiscoveryManager;
            this._inAppManager = inAppManager;
            this._globalInputManager = globalInputManager;
        }
        
        /// <summary>
        /// Showing and Shown quit to free style and consume the press; Hiding consumes it without
        /// acting, so a press during the out animation does nothing; Hidden reports it unhandled.
        /// </summary>
        public bool OnBackPressed()
        {
            switch (this._view.GetScreenVisibility())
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
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Presenter Event Methods

        public void Start()
        {
            // If sheets are already loaded the list is filled now; otherwise Populate waits for
            // the load event.
            if (this._sheetManager.AreSheetLoaded())
            {
                Populate();
            }
            else
            {
                _sheetManager.OnSheetsLoaded += OnSheetLoaded;
            }

            this._inAppManager.OnInAppsUnlockedDelegate += InAppManagerOnOnInAppsUnlockedDelegate;

            this._featureDiscoveryManager.DiscoveryStateChangeEvent += FeatureDiscoveryManagerOnDiscoveryStateChangeEvent;
            SyncDimForeground();

            this._globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
        }

        public void OnDestroy()
        {
            // Removing a handler that was never added is harmless in C#, so this also covers the
            // case where sheets were loaded at Start.
            this._sheetManager.OnSheetsLoaded -= OnSheetLoaded;
            
            this._inAppManager.OnInAppsUnlockedDelegate -= InAppManagerOnOnInAppsUnlockedDelegate;

            this._featureDiscoveryManager.DiscoveryStateChangeEvent -= FeatureDiscoveryManagerOnDiscoveryStateChangeEvent;
            
            this._globalInputManager.RemoveOnBackPressedListeners(this);
        }

        #endregion

        #region View Event Methods

        public void OnFreeStyleButtonClicked()
        {
            this._previewManager.StopPreview();
            Quit();
        }

        public void OnStoreButtonClicked()
        {
            this._previewManager.StopPreview();
            this._screenManager.ShowStoreScreen(StoreOpeningOrigin.CatalogueNavBar, ScreenTransitionOrientation.Bottom);
        }

        public void OnSettingsButtonClicked()
        {
            this._previewManager.StopPreview();
            this._screenManager.ShowSettingsScreen(ScreenTransitionOrientation.Bottom);
        }

        public void OnScreenShown()
        {
            // The back listener is added again each time the screen is shown, and the list is
            // rebuilt so it reflects any changes made while the screen was hidden.
            this._globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
            Populate();
        }

        public void OnScreenInAnimationIsOver()
        {
            // Once the catalogue fully covers the screen, the screens behind it are hidden without
            // a transition.
            this._screenManager.HideDrumsScreen(ScreenTransitionOrientation.None);
            this._screenManager.HideFreeStyleScreen(ScreenTransitionOrientation.None);

            this._unlockDialogManager.ShowUnlockDialogIfAppropriate(ScreenTransitionOrientation.Bottom);
        }

        #endregion

        #region Model Update Methods

        /// <summary>
        /// Rebuilds every row and stores the subscription state it used.
        /// </summary>
        private void Populate()
        {
            bool inAppSubscribed = this._inAppManager.IsSubscribe();
            List<Sheet.Sheet> allSheets = this._sheetManager.GetAllSheets();

            List<CatalogueRowViewModel> rowViewModels = new List<CatalogueRowViewModel>();
                        
            // rowIndex advances on every pass, but sheetIndex advances only when a sheet row is
            // added, so the loop ends exactly when the last sheet is placed.
            for (int sheetIndex = 0, rowIndex = 0; sheetIndex < allSheets.Count; rowIndex++)
            {
                // Without a subscription, every fourth row is a store row. For example, 5 sheets
                // give sheet, sheet, sheet, store, sheet, sheet. A store row is never last, and 3
                // or fewer sheets produce no store row at all.
                if (!inAppSubscribed && rowIndex % 4 == 3)
                {
                    //Create and add a store Row
                    CatalogueRowViewModel storeRow = CatalogueRowViewModelImpl.CreateStoreRow(rowIndex);
                    rowViewModels.Add(storeRow);
                }
                else
                {
                    //Create and add a sheet row
                    Sheet.Sheet sheet = allSheets[sheetIndex];
                    CatalogueRowViewModel sheetRow = CatalogueRowViewModelImpl.CreateSheetRow(rowIndex, sheet);

                    rowViewModels.Add(sheetRow);
                    sheetIndex++;
                }
            }
            this._view.Populate(rowViewModels);
            _lastInAppSubscribeOnPopulate = inAppSubscribed;
        }
        
        private void OnSheetLoaded()
        {
            Populate();
        }

        private void FeatureDiscoveryManagerOnDiscoveryStateChangeEvent(Feature feature, DiscoveryState state)
        {
            // Only the play-music feature affects the dimming.
            if (Feature.CataloguePlayMusic != feature)
            {
                return;
            }

            SyncDimForeground();
        }

        /// <summary>
        /// While the feature is still to be discovered, the top bar and empty view are dimmed and
        /// scrolling is locked, which keeps the user's focus on the discovery prompt; any other
        /// state undoes all three.
        /// </summary>
        private void SyncDimForeground()
        {
            DiscoveryState discoveryState = this._featureDiscoveryManager.GetDiscoveryState(Feature.CataloguePlayMusic);
            bool toDiscover = discoveryState == DiscoveryState.ToDiscover;

            if (toDiscover)
            {
                this._view.EnableTopBarDimForeground();
                this._view.EnableEmptyViewDimForeground();
                this._view.DisableListScroll();
            }
            else
            {
                this._view.DisableTopBarDimForeground();
                this._view.DisableEmptyViewDimForeground();
                this._view.EnableListScroll();
            }
        }
        
        private void InAppManagerOnOnInAppsUnlockedDelegate(string inappid)
        {
            bool isSubscribe = this._inAppManager.IsSubscribe();

            // The list is rebuilt only when the subscription state has flipped, which adds or
            // removes the store rows; other unlocks leave the list as it is.
            if (this._lastInAppSubscribeOnPopulate != isSubscribe)
            {
                Populate();
            }
        }
        
        #endregion

        /// <summary>
        /// Leaving the catalogue always leads to the free-style screen, with both transitions
        /// running from the bottom.
        /// </summary>
        private void Quit()
        {
            this._screenManager.HideCatalogueScreen(ScreenTransitionOrientation.Bottom);
            this._screenManager.ShowFreeStyleScreen(ScreenTransitionOrientation.Bottom);
        }
    }
}
