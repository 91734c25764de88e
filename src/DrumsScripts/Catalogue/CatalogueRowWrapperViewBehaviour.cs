/*
 * Table cell that holds one sheet-row view and one store-row view, both created once in Awake.
 * SetModel shows whichever one the model's type calls for and hides the other. It forwards the
 * list index to the view it shows, plus CellIndex and the sheet for sheet rows, so one cell can
 * show either kind of row.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Common.TableView;
using UnityEngine;
using UnityEngine.Serialization;

namespace DrumsScripts.Catalogue
{
    public class CatalogueRowWrapperViewBehaviour :
        MonoBehaviour,
        ITableViewCell
    {
        /// <summary>
        /// FormerlySerializedAs keeps data saved under the old field name. This class never assigns
        /// CellIndex; it only reports it and copies it to the sheet row.
        /// </summary>
        [FormerlySerializedAs("cellIndex")] [HideInInspector]
        public int CellIndex;

        [SerializeField] private CatalogueRowSheetViewBehaviour _catalogueRowSheetViewBehaviourPrefab;
        [SerializeField] private CatalogueRowStoreViewBehaviour _catalogueRowStoreViewBehaviourPrefab;

        private CatalogueRowSheetViewBehaviour _catalogueRowSheetViewBehaviourGameObject;
        private CatalogueRowStoreViewBehaviour _catalogueRowStoreViewBehaviourGameObject;

        //unity api
        private void Awake()
        {
            // Instantiated under this cell's transform. The settings that follow reset the scale
            // and stretch the child with anchors 0..1 and zero offsets, so it exactly fills the
            // cell.
            _catalogueRowSheetViewBehaviourGameObject =
                Instantiate(_catalogueRowSheetViewBehaviourPrefab, transform);

            var sheetRowRectTransform =
                (RectTransform) _catalogueRowSheetViewBehaviourGameObject.transform;
            sheetRowRectTransform.localScale = Vector3.one;
            sheetRowRectTransform.anchorMin = new Vector2(0.0f, 0.0f);
            sheetRowRectTransform.anchorMax = new Vector2(1f, 1f);
            sheetRowRectTransform.pivot = new Vector2(0.5f, 0.5f);
            sheetRowRectTransform.offsetMin = new Vector2(0,0);
            sheetRowRectTransform.offsetMax = new Vector2(0,0);

            // The store row gets the same fill-the-parent layout as the sheet row.
            _catalogueRowStoreViewBehaviourGameObject =
                Instantiate(_catalogueRowStoreViewBehaviourPrefab, transform);

            var storeRowRectTransform =
                (RectTransform) _catalogueRowStoreViewBehaviourGameObject.transform;
            storeRowRectTransform.localScale = Vector3.one;
            storeRowRectTransform.anchorMin = new Vector2(0.0f, 0.0f);
            storeRowRectTransform.anchorMax = new Vector2(1f, 1f);
            storeRowRectTransform.pivot = new Vector2(0.5f, 0.5f);
            storeRowRectTransform.offsetMin = new Vector2(0,0);
            storeRowRectTransform.offsetMax = new Vector2(0,0);
        }

        public int GetCellIndex()
        {
            return CellIndex;
        }

        /// <summary>
        /// Intentionally empty. Cell content stays as it was until the next SetModel.
        /// </summary>
        public void prepareForReuse()
        {
        }

        public void SetModel(CatalogueRowViewModel catalogueRowViewModel)
        {
            var catalogueRowViewModelType = catalogueRowViewModel.GetCatalogueRowViewModelType();
            var listIndex = catalogueRowViewModel.GetListIndex();

            switch (catalogueRowViewModelType)
            {
                case CatalogueRowViewModelType.RowSheet:
                    var sheet = catalogueRowViewModel.GetSheet();
                    // A sheet-typed model must carry a sheet, otherwise this throws.
                    Precondition.CheckNotNull(sheet);

                    // The index and sheet are pushed before the row is activated.
                    _catalogueRowSheetViewBehaviourGameObject.CellIndex = CellIndex;
                    _catalogueRowSheetViewBehaviourGameObject.SetListIndex(listIndex);
                    _catalogueRowSheetViewBehaviourGameObject.SetModel(sheet);

                    _catalogueRowSheetViewBehaviourGameObject.gameObject.SetActive(true);
                    _catalogueRowStoreViewBehaviourGameObject.gameObject.SetActive(false);

                    break;
                case CatalogueRowViewModelType.RowStore:

                    // The store row needs only the list index, which drives its background and
                    // dimming.
                    _catalogueRowSheetViewBehaviourGameObject.gameObject.SetActive(false);
                    _catalogueRowStoreViewBehaviourGameObject.gameObject.SetActive(true);

                    _catalogueRowStoreViewBehaviourGameObject.SetListIndex(listIndex);
                    break;

                default:
                    // Thrown for any type value not handled above.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
