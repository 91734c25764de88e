/*
 * Hosts the free-style catalogue screen. It acts as the view for a FreeStyleCataloguePresenter and
 * as the delegate that feeds rows to a TableView. Awake builds the presenter and wires the table,
 * Start then starts the presenter, and rows arrive through Populate. The table reads NumberOfRows
 * and calls ConfigureTableViewCellAtIndex per cell, and both read the list that Populate fills.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Common.TableView;
using DrumsScripts.DrumsScene;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.FreeStyleCatalogue
{
    public class FreeStyleCatalogueScreenBehavior : ScreenBehaviour, FreeStyleCatalogueView, TableViewDelegate
    {
        [SerializeField] private TableView _tableView;

        private FreeStyleCataloguePresenter _presenter;

        private readonly List<FreeStyleCatalogueRowViewModel> _rowViewModel = new List<FreeStyleCatalogueRowViewModel>();

        /// <summary>
        /// The presenter exists before Start calls into it. The delegate is assigned before
        /// StartTableView runs; until the first Populate the list is empty and reports zero rows.
        /// </summary>
        protected void Awake()
        {
            _presenter = CreatePresenter();
            _tableView.TableViewDelegate = this;
            _tableView.StartTableView();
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

        public void HideScreen()
        {
            Hide(ScreenTransitionOrientation.Bottom);
        }

        /// <summary>
        /// Shows the screen first and then hands the selection callback to the presenter.
        /// </summary>
        public void ShowFreeStyleCatalogue(
            Action<string> onSheetSelectedCallback,
            ScreenTransitionOrientation orientation)
        {
            Show(orientation);
            _presenter.OnCallbackReceived(onSheetSelectedCallback);
        }

        /// <summary>
        /// Copies the rows into the screen's own list, so later changes to the caller's list do not
        /// reach the table until the next Populate. It then asks the table to rebuild. A null list
        /// fails the precondition before the old rows are cleared.
        /// </summary>
        public void Populate(List<FreeStyleCatalogueRowViewModel> rowViewModel)
        {
            Precondition.CheckNotNull(rowViewModel);
            _rowViewModel.Clear();
            _rowViewModel.AddRange(rowViewModel);
            _tableView.NotifyDataSetChanged();
        }

        public void SetItemClickedCallback(Action<string> onSheetSelectedCallback)
        {
            _tableView.ReloadVisiblesCell();
        }

        public ScreenBehaviour.Visibility GetScreenVisibility()
        {
            return GetVisibility();
        }

        [UsedImplicitly]
        public void OnBackClicked()
        {
            _presenter.OnBackClicked();
        }

        [UsedImplicitly]
        public void OnStoreClicked()
        {
            _presenter.OnStoreClicked();
        }

        public int NumberOfRows()
        {
            return _rowViewModel.Count;
        }

        /// <summary>
        /// The index comes from the table and must lie in 0..NumberOfRows()-1. The cell GameObject
        /// must carry a FreeStyleCatalogueRowWrapperViewBehaviour, which picks the sheet or store
        /// layout.
        /// </summary>
        public void ConfigureTableViewCellAtIndex(GameObject cellGameObject, ITableViewCell cell, int index)
        {
            FreeStyleCatalogueRowViewModel freeStyleCatalogueRowViewModel = _rowViewModel[index];
            var freeStyleCatalogueRowWrapperViewBehaviour = cellGameObject
                .GetComponent<FreeStyleCatalogueRowWrapperViewBehaviour>();
            freeStyleCatalogueRowWrapperViewBehaviour.SetModel(freeStyleCatalogueRowViewModel);
        }

        public void TopCellIndexChange(int topCellIndex)
        {
            //do nothing
        }

        /// <summary>
        /// Gathers dependencies from two graphs: the sheet manager comes from the application-wide
        /// graph, and the other managers come from the drums scene graph.
        /// </summary>
        private FreeStyleCataloguePresenter CreatePresenter()
        {
            SheetManager sheetManager = ApplicationGraph.GetSheetManager();
            ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
            Preview.PreviewManager sheetPreviewManager = DrumsSceneGraph.GetPreviewManager();
            Store.InAppManager inAppManager = DrumsSceneGraph.GetInAppManager();
            GlobalInput.GlobalInputManager globalInputManager = DrumsSceneGraph.GetGlobalInputManager();
            return new FreeStyleCataloguePresenter(
                this,
                sheetManager,
                screenManager,
                sheetPreviewManager,
                inAppManager,
                globalInputManager);
        }
    }
}
