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
        [FormerlySerializedAs("cellIndex")]
        [HideInInspector]
        public int CellIndex;

        [FormerlySerializedAs("_freeStyleCatalogueItemViewBehaviourPrefab")] [SerializeField]
        private FreeStyleCatalogueRowViewBehaviour _freeStyleCatalogueRowViewBehaviourPrefab;

        [SerializeField] private Catalogue.CatalogueRowStoreViewBehaviour _catalogueRowStoreViewBehaviourPrefab;

        private FreeStyleCatalogueRowViewBehaviour _freeStyleCatalogueRowViewBehaviourGameObject;

        private Catalogue.CatalogueRowStoreViewBehaviour _catalogueRowStoreViewBehaviourGameObject;

        private void Awake()
        {
            _freeStyleCatalogueRowViewBehaviourGameObject =
                Instantiate(_freeStyleCatalogueRowViewBehaviourPrefab, transform);
            var rt = (RectTransform) _freeStyleCatalogueRowViewBehaviourGameObject.transform;
            rt.localScale = Vector3.one;
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1, 1);
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.offsetMin = new Vector2(0, 0);
            rt.offsetMax = new Vector2(0, 0);
            _catalogueRowStoreViewBehaviourGameObject =
                Instantiate(_catalogueRowStoreViewBehaviourPrefab, transform);
            var storeRow = (RectTransform) _catalogueRowStoreViewBehaviourGameObject.transform;
            storeRow.localScale = Vector3.one;
            storeRow.anchorMin = new Vector2(0, 0);
            storeRow.anchorMax = new Vector2(1, 1);
            storeRow.pivot = new Vector2(0.5f, 0.5f);
            storeRow.offsetMin = new Vector2(0, 0);
            storeRow.offsetMax = new Vector2(0, 0);
        }

        public int GetCellIndex()
        {
            return CellIndex;
        }

        public void prepareForReuse()
        {
        }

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
