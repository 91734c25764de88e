/*
 * Wraps one table cell that can show either a sheet row or a store row. Awake creates one instance
 * of each prefab as a child and stretches both to fill the wrapper. SetModel then activates one of
 * them according to the row model's type. Both children exist for the cell's whole lifetime, so a
 * reused cell only needs another SetModel call to switch kind.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Common.TableView;
using DrumsScripts.Sheet;
using UnityEngine;
using UnityEngine.Serialization;
using Precondition = DrumsScripts.Common.Precondition;

namespace DrumsScripts.FreeStyleCatalogue
{
    public class FreeStyleCatalogueRowWrapperViewBehaviour : MonoBehaviour, ITableViewCell
    {
        /// <summary>
        /// Index of this cell within the table. For sheet rows, SetModel copies it onto the child
        /// so that row reports the same index.
        /// </summary>
        [FormerlySerializedAs("cellIndex")]
        [HideInInspector]
        public int CellIndex;

        [FormerlySerializedAs("_freeStyleCatalogueItemViewBehaviourPrefab")] [SerializeField]
        private FreeStyleCatalogueRowViewBehaviour _freeStyleCatalogueRowViewBehaviourPrefab;

        [SerializeField] private Catalogue.CatalogueRowStoreViewBehaviour _catalogueRowStoreViewBehaviourPrefab;

        /// <summary>
        /// Child instances created in Awake. They are only toggled active by SetModel and are never
        /// recreated.
        /// </summary>
        private FreeStyleCatalogueRowViewBehaviour _freeStyleCatalogueRowViewBehaviourGameObject;

        private Catalogue.CatalogueRowStoreViewBehaviour _catalogueRowStoreViewBehaviourGameObject;

        private void Awake()
        {
            _freeStyleCatalogueRowViewBehaviourGameObject =
                Instantiate(_freeStyleCatalogueRowViewBehaviourPrefab, transform);
            // Scale is forced to one, and anchors 0..1 with zero offsets make the child's rect
            // match the wrapper's rect exactly.
            var sheetRowRectTransform = (RectTransform) _freeStyleCatalogueRowViewBehaviourGameObject.transform;
            sheetRowRectTransform.localScale = Vector3.one;
            sheetRowRectTransform.anchorMin = new Vector2(0, 0);
            sheetRowRectTransform.anchorMax = new Vector2(1, 1);
            sheetRowRectTransform.pivot = new Vector2(0.5f, 0.5f);
            sheetRowRectTransform.offsetMin = new Vector2(0, 0);
            sheetRowRectTransform.offsetMax = new Vector2(0, 0);
            // The store row gets the same stretch-to-fill layout. It is created after the sheet
            // row, so it comes later in sibling order.
            _catalogueRowStoreViewBehaviourGameObject =
                Instantiate(_catalogueRowStoreViewBehaviourPrefab, transform);
            var storeRowRectTransform = (RectTransform) _catalogueRowStoreViewBehaviourGameObject.transform;
            storeRowRectTransform.localScale = Vector3.one;
            storeRowRectTransform.anchorMin = new Vector2(0, 0);
            storeRowRectTransform.anchorMax = new Vector2(1, 1);
            storeRowRectTransform.pivot = new Vector2(0.5f, 0.5f);
            storeRowRectTransform.offsetMin = new Vector2(0, 0);
            storeRowRectTransform.offsetMax = new Vector2(0, 0);
        }

        public int GetCellIndex()
        {
            return CellIndex;
        }

        public void prepareForReuse()
        {
        }

        /// <summary>
        /// Chooses the visible child from the model type. For a sheet row, the sheet must be
        /// non-null; this is checked before any child is touched. The row then receives the cell
        /// index, list index, sheet and selection callback. A store row only needs its list index.
        /// Any other type throws and leaves both children as they were.
        /// </summary>
        public void SetModel(FreeStyleCatalogueRowViewModel freeStyleCatalogueRowViewModel)
        {
            FreeStyleCatalogueRowViewModelType type = freeStyleCatalogueRowViewModel.GetCatalogueRowViewModelType();
            int listIndex = freeStyleCatalogueRowViewModel.GetListIndex();
            switch (type)
            {
                case FreeStyleCatalogueRowViewModelType.RowSheet:
                    Sheet.Sheet sheet = freeStyleCatalogueRowViewModel.GetSheet();
                    Action<string> callback = freeStyleCatalogueRowViewModel.GetCallback();
                    Precondition.CheckNotNull(sheet);
                    _freeStyleCatalogueRowViewBehaviourGameObject.CellIndex = CellIndex;
                    _freeStyleCatalogueRowViewBehaviourGameObject.SetListIndex(listIndex);
                    _freeStyleCatalogueRowViewBehaviourGameObject.SetModel(sheet, callback);
                    _freeStyleCatalogueRowViewBehaviourGameObject.gameObject.SetActive(true);
                    _catalogueRowStoreViewBehaviourGameObject.gameObject.SetActive(false);
                    break;
                case FreeStyleCatalogueRowViewModelType.RowStore:
                    // The sheet row is hidden as the store row is shown, so a recycled cell never
                    // displays both kinds at once.
                    _freeStyleCatalogueRowViewBehaviourGameObject.gameObject.SetActive(false);
                    _catalogueRowStoreViewBehaviourGameObject.gameObject.SetActive(true);
                    _catalogueRowStoreViewBehaviourGameObject.SetListIndex(listIndex);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
