/*
 * Presents the free-style sheet catalogue: it builds row view models from every sheet, adds store
 * rows for non-subscribers, and reports the user's choice through a callback supplied by the
 * caller. Start registers the presenter for back presses, listens for in-app unlocks and populates
 * the list; OnDestroy removes both. OnCallbackReceived must have run before any row click or quit,
 * because both invoke the stored callback. A chosen sheet id, or null for leaving without a
 * choice, is passed to that callback, and any running preview is stopped first.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.GlobalInput;
using DrumsScripts.Preview;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Store;

namespace DrumsScripts.FreeStyleCatalogue
{
    public class FreeStyleCataloguePresenter : OnBackPressedListener
    {
        private readonly FreeStyleCatalogueView _view;
        private readonly SheetManager _sheetManager;
        private readonly ScreenManager _screenManager;
        private readonly PreviewManager _previewManager;
        private readonly InAppManager _inAppManager;
        private readonly GlobalInputManager _globalInputManager;

        private Action<string> _onSheetSelectedCallback;
        /// <summary>
        /// Subscription status used by the last Populate, so unlock events rebuild the list only
        /// when that status has really changed.
        /// </summary>
        private bool _lastInAppSubscribeOnPopulate;

        public FreeStyleCataloguePresenter(FreeStyleCatalogueView freeStyleCatalogueView,
                                           SheetManager sheetManager,
                                           ScreenManager screenManager,
                                           PreviewManager previewManager,
                                           InAppManager inAppManager,
                                           GlobalInputManager globalInputManager)
        {
            Precondition.CheckNotNull(freeStyleCatalogueView);
            Precondition.CheckNotNull(sheetManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(previewManager);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(globalInputManager);

            _view = freeStyleCatalogueView;
            _sheetManager = sheetManager;
            _screenManager = screenManager;
            _previewManager = previewManager;
            _inAppManager = inAppManager;
            _globalInputManager = globalInputManager;
        }

        /// <summary>
        /// Returning true consumes the press. While the screen is showing or shown it quits; while
        /// hiding it swallows the press without quitting again; once hidden it returns false and
        /// leaves the press to other listeners.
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
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Registers at navigation-back priority, then fills the list with the current subscription
        /// state.
        /// </summary>
        public void Start()
        {
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
            _inAppManager.OnInAppsUnlockedDelegate += InAppManagerOnOnInAppsUnlockedDelegate;
            Populate();
        }

        public void OnDestroy()
        {
            _globalInputManager.RemoveOnBackPressedListeners(this);
            _inAppManager.OnInAppsUnlockedDelegate -= InAppManagerOnOnInAppsUnlockedDelegate;
        }

        /// <summary>
        /// Stores the selection callback and gives the view OnRowClicked as its item click handler,
        /// so both views and view models report clicks here.
        /// </summary>
        public void OnCallbackReceived(Action<string> onSheetSelectedCallback)
        {
            _onSheetSelectedCallback = onSheetSelectedCallback;
            _view.SetItemClickedCallback(OnRowClicked);
        }

        public void OnBackClicked()
        {
            Quit();
        }

        public void OnStoreClicked()
        {
            _previewManager.StopPreview();
            _screenManager.ShowStoreScreen(StoreOpeningOrigin.FreeCatalogueNavBar,
                ScreenTransitionOrientation.Bottom);
        }

        /// <summary>
        /// Leaving without a choice: the preview is stopped, the callback receives null, and the
        /// view hides itself.
        /// </summary>
        private void Quit()
        {
            _previewManager.StopPreview();
            _onSheetSelectedCallback.Invoke(null);
            _view.HideScreen();
        }

        /// <summary>
        /// Unlike Quit, this hides through the screen manager with a bottom transition and then
        /// reports the chosen sheet id.
        /// </summary>
        private void OnRowClicked(string sheetId)
        {
            Precondition.CheckNotNull(sheetId);
            _previewManager.StopPreview();
            _screenManager.HideFreeStyleCatalogue(ScreenTransitionOrientation.Bottom);
            _onSheetSelectedCallback(sheetId);
        }

        /// <summary>
        /// For non-subscribers every fourth list position is a store row. With 7 sheets, positions
        /// 0–2 and 4–6 hold sheets, 3 and 7 are store rows, and the sheet at position 8 ends the
        /// loop, giving 9 rows. Subscribers get the sheets only.
        /// </summary>
        private void Populate()
        {
            bool isSubscriber = _inAppManager.IsSubscribe();
            List<Sheet.Sheet> allSheets = _sheetManager.GetAllSheets();
            var viewModels = new List<FreeStyleCatalogueRowViewModel>();
            int sheetIndex = 0;
            // The loop stops on sheets consumed, not rows made, so the list never ends with a
            // store row, and no sheets gives an empty list.
            for (int listIndex = 0; sheetIndex < allSheets.Count; listIndex++)
            {
                // add a store row if not subscriber every 4 row
                if (!isSubscriber && listIndex % 4 == 3)
                {
                    FreeStyleCatalogueRowViewModel storeRowViewModel = FreeStyleCatalogueRowViewModelImpl.CreateStoreRow(listIndex);
                    viewModels.Add(storeRowViewModel);
                }
                else
                {
                    Sheet.Sheet sheet = allSheets[sheetIndex];
                    FreeStyleCatalogueRowViewModel viewModel = FreeStyleCatalogueRowViewModelImpl.CreateSheetRow(listIndex, sheet, OnRowClicked);
                    viewModels.Add(viewModel);
                    sheetIndex++;
                }
            }
            _view.Populate(viewModels);
            _lastInAppSubscribeOnPopulate = isSubscriber;
        }

        /// <summary>
        /// Any unlock triggers a check, but a rebuild happens only when subscription status
        /// flipped, for example adding or removing the store rows.
        /// </summary>
        private void InAppManagerOnOnInAppsUnlockedDelegate(string inappid)
        {
            bool isSubscriber = _inAppManager.IsSubscribe();
            if (_lastInAppSubscribeOnPopulate != isSubscriber)
            {
                Populate();
            }
        }
    }
}
