/*
 * Reworks the catalogue screen prefab held by the screen manager. It sizes its table view for
 * VisibleRows rows and builds a cell prefab whose filled sheet row and store row prefabs are
 * adjusted. The sheet row gets three star images, a wired play button and an image on its new
 * badge, and the store row's image is renamed StoreRow so commands can find it.
 */
using System.Collections.Generic;
using System.Linq;
using DrumsScripts.Catalogue;
using DrumsScripts.Common.TableView;
using DrumsScripts.Screen;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsHost
{
    /// <summary>
    /// The catalogue prefab: a table view tall enough for every row, whose cells hold a sheet row and a store row.
    /// </summary>
    public static class Catalogue
    {
        /// <summary>
        /// The table's height is HeightForRow times this count, for example 150 × 12 = 1800 for
        /// rows 150 high.
        /// </summary>
        public const int VisibleRows = 12;

        public static void Configure(ScreenManagerBehaviour manager)
        {
            // Reads the manager's private prefab field, which must already hold the screen's
            // object.
            var screen = ((GameObject)Blank.Get(manager, "_catalogueScreenPrefab")).GetComponent<CatalogueScreen>();
            var table = screen.TableView;
            var rect = (RectTransform)table.transform;
            rect.sizeDelta = new Vector2(1080f, table.HeightForRow * VisibleRows);

            // Prefab fills the wrapper's fields, which creates the sheet and store row objects
            // that the Get calls below read.
            var cell = Blank.Prefab<CatalogueRowWrapperViewBehaviour>("CatalogueRow");
            cell.gameObject.AddComponent<TableViewCell>();
            var sheetRow = (CatalogueRowSheetViewBehaviour)Blank.Get(cell, "_catalogueRowSheetViewBehaviourPrefab");
            // Replaces the filled empty list with images Star1 to Star3 parented under the sheet
            // row.
            Blank.Set(sheetRow, "_stars", Enumerable.Range(1, 3).Select(i => Blank.Make<Image>("Star" + i, sheetRow)).ToList());
            Blank.Wire((Button)Blank.Get(sheetRow, "_rowButton"), sheetRow, nameof(CatalogueRowSheetViewBehaviour.OnPlayClicked));
            var badge = (GameObject)Blank.Get(sheetRow, "_badgeNewVisibility");
            badge.name = "NewBadge";
            badge.AddComponent<Image>();
            var storeRow = (CatalogueRowStoreViewBehaviour)Blank.Get(cell, "_catalogueRowStoreViewBehaviourPrefab");
            ((Image)Blank.Get(storeRow, "_rowImage")).name = "StoreRow";
            // The new cell takes the table's CellPrefab reference in place of its earlier value.
            table.CellPrefab = cell.gameObject;
        }
    }
}
