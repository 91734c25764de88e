/*
 * Immutable model for one catalogue list entry, either a sheet row that carries a sheet or a store
 * row that carries none. The constructor is private, so instances come only from the two
 * factories.
 */
using JetBrains.Annotations;
using DrumsScripts.Common;
using DrumsScripts.Sheet;

namespace DrumsScripts.Catalogue
{
    public class CatalogueRowViewModelImpl : CatalogueRowViewModel
    {
        private readonly int _listIndex;
        private readonly CatalogueRowViewModelType _catalogueRowViewModelType;

        /// <summary>
        /// Null exactly for rows built by CreateStoreRow; CreateSheetRow rejects a null sheet.
        /// </summary>
        [CanBeNull] private readonly Sheet.Sheet _sheet;

        private CatalogueRowViewModelImpl(int listIndex, CatalogueRowViewModelType catalogueRowViewModelType,
            [CanBeNull] Sheet.Sheet sheet)
        {
            _listIndex = listIndex;
            _catalogueRowViewModelType = catalogueRowViewModelType;
            _sheet = sheet;
        }

        public static CatalogueRowViewModel CreateSheetRow(int listIndex, Sheet.Sheet sheet)
        {
            Precondition.CheckNotNull(sheet);
            return new CatalogueRowViewModelImpl(listIndex, CatalogueRowViewModelType.RowSheet, sheet);
        }

        public static CatalogueRowViewModel CreateStoreRow(int listIndex)
        {
            return new CatalogueRowViewModelImpl(listIndex, CatalogueRowViewModelType.RowStore, null);
        }

        /// <summary>
        /// Not validated; any int given to the factory comes back unchanged.
        /// </summary>
        public int GetListIndex()
        {
            return _listIndex;
        }

        public CatalogueRowViewModelType GetCatalogueRowViewModelType()
        {
            return _catalogueRowViewModelType;
        }

        /// <summary>
        /// Returns null for store rows, so callers should check the row type first.
        /// </summary>
        public Sheet.Sheet GetSheet()
        {
            return _sheet;
        }
    }
}
