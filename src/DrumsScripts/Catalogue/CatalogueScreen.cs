/*
 * Catalogue screen that is both the CatalogueView its presenter drives and the data delegate of a
 * TableView. Awake checks references, registers the delegate, builds the presenter and starts the
 * table view. Populate replaces the row models and notifies the table, which reads NumberOfRows
 * and calls ConfigureTableViewCellAtIndex to fill each cell. Visibility changes, button clicks and
 * lifecycle calls are forwarded to the presenter, which sets dimming and scrolling back through
 * this view.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using DrumsScripts.Common;
using DrumsScripts.Common.TableView;
using DrumsScripts.DrumsScene;
using DrumsScripts.Screen;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DrumsScripts.Catalogue
{
    [UsedImplicitly]
    public class CatalogueScreen :
        ScreenBehaviour,
        CatalogueView, TableViewDelegate
    {
        //view
        public TableView TableView;

        private CataloguePresenter _presenter;

        [SerializeField] private GameObject _topBarDimForegroundGameObject;
        [SerializeField] private GameObject _emptyViewDimForegroundGameObject;

        /// <summary>
        /// Starts empty. Populate copies element references into this list, so later changes to the
        /// caller's list are not seen until the next Populate.
        /// </summary>
        private readonly List<CatalogueRowViewModel> _catalogueRowViewModels = new List<CatalogueRowViewModel>();

        protected void Awake()
        {
            Precondition.CheckNotNull(TableView);
            Precondition.CheckNotNull(_topBarDimForegroundGameObject);
            Precondition.CheckNotNull(_emptyViewDimForegroundGameObject);

            // The delegate is assigned before StartTableView so the table has its data source when
            // it starts.
            TableView.TableViewDelegate = this;
            _presenter = CreatePresenter();
            TableView.StartTableView();
        }

        protected override void Start()
        {
            base.Start();
            _presenter.Start();
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            // Only Showing and Shown are forwarded; other visibility states are ignored.
            switch (GetVisibility())
            {
                case Visibility.Showing:
                    _presenter.OnScreenShown();
                    break;
                case Visibility.Shown:
                    _presenter.OnScreenInAnimationIsOver();
                    break;
            }
        }

        //unity api - input
        [UsedImplicitly]
        public void OnFreeStyleButtonClicked()
        {
            _presenter.OnFreeStyleButtonClicked();
        }

        //unity api - input
        [UsedImplicitly]
        public void OnStoreButtonClicked()
        {
            _presenter.OnStoreButtonClicked();
        }

        //unity api - input
        [UsedImplicitly]
        public void OnSettingsButtonClicked()
        {
            _presenter.OnSettingsButtonClicked();
        }

        public void Populate(List<CatalogueRowViewModel> catalogueRowViewModels)
        {
            _catalogueRowViewModels.Clear();
            _catalogueRowViewModels.AddRange(catalogueRowViewModels);
            TableView.NotifyDataSetChanged();
        }

        public void EnableTopBarDimForeground()
        {
            _topBarDimForegroundGameObject.SetActive(true);
        }

        public void DisableTopBarDimForeground()
        {
            _topBarDimForegroundGameObject.SetActive(false);
        }

        public void EnableEmptyViewDimForeground()
        {
            _emptyViewDimForegroundGameObject.SetActive(true);
        }

        public void DisableEmptyViewDimForeground()
        {
            _emptyViewDimForegroundGameObject.SetActive(false);
        }

        public void EnableListScroll()
        {
            TableView.SetScrollEnable(true);
        }

        public void DisableListScroll()
        {
            TableView.SetScrollEnable(false);
        }

        /// <summary>
        /// Exposes the inherited GetVisibility to the presenter through the view interface.
        /// </summary>
        public Visibility GetScreenVisibility()
        {
            return GetVisibility();
        }

        public int NumberOfRows()
        {
            return _catalogueRowViewModels.Count;
        }

        public void ConfigureTableViewCellAtIndex(GameObject cellGameObject, ITableViewCell cell,
            int index)
        {
            // index must lie in 0..Count-1, or the list indexer throws. The cell object must carry
            // CatalogueRowWrapperViewBehaviour for SetModel to be reached.
            var catalogueRowViewModel = _catalogueRowViewModels[index];

            var catalogueRowWrapperViewBehaviour =
                cellGameObject.GetComponent<CatalogueRowWrapperViewBehaviour>();

            catalogueRowWrapperViewBehaviour.SetModel(catalogueRowViewModel);
        }

        /// <summary>
        /// Intentionally a no-op; the screen does not react to the top cell changing.
        /// </summary>
        public void TopCellIndexChange(int topCellIndex)
        {
        }

        /// <summary>
        /// Collects the presenter's collaborators from the scene graph and the application graph.
        /// </summary>
        private CataloguePresenter CreatePresenter()
        {
            var screenManager = DrumsSceneGraph.GetScreenManager();
            var sheetManager = ApplicationPackage.ApplicationGraph.GetSheetManager();
            var previewManager = DrumsSceneGraph.GetPreviewManager();
            var unlockDialogManager = DrumsSceneGraph.GetUnlockDialogManager();
            var featureDiscoveryManager = DrumsSceneGraph.GetFeatureDiscoveryManager();
            var inAppManager = ApplicationPackage.ApplicationGraph.GetInAppManager();
            var globalInputManager = DrumsSceneGraph.GetGlobalInputManager();

            return new CataloguePresenter(this, screenManager,
                sheetManager, previewManager,
                unlockDialogManager,
                featureDiscoveryManager,
                inAppManager,
                globalInputManager);
        }
    }
}
