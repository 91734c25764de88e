/*
 * Immutable row model for the catalogue list, either a sheet row carrying its sheet and click
 * callback or a store row carrying neither; both record their list index.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Sheet;
using JetBrains.Annotations;

namespace DrumsScripts.FreeStyleCatalogue
{
    public class FreeStyleCatalogueRowViewModelImpl : FreeStyleCatalogueRowViewModel
    {
        private readonly int _listIndex;
        private readonly FreeStyleCatalogueRowViewModelType _freeStyleCatalogueRowViewModelType;
        private readonly Sheet.Sheet _sheet;
        private readonly Action<string> _callback;

        /// <summary>
        /// Private, so rows are only made through the two factories, which fix the type and which
        /// fields are set.
        /// </summary>
        private FreeStyleCatalogueRowViewModelImpl(int listIndex, FreeStyleCatalogueRowViewModelType freeStyleCatalogueRowViewModelType, Sheet.Sheet sheet, Action<string> callback)
        {
            _listIndex = listIndex;
            _freeStyleCatalogueRowViewModelType = freeStyleCatalogueRowViewModelType;
            _sheet = sheet;
            _callback = callback;
        }

        public static FreeStyleCatalogueRowViewModel CreateSheetRow(int listIndex, Sheet.Sheet sheet, [NotNull] Action<string> callback)
        {
            Precondition.CheckNotNull(sheet);
            Precondition.CheckNotNull(callback);
            return new FreeStyleCatalogueRowViewModelImpl(listIndex, FreeStyleCatalogueRowViewModelType.RowSheet, sheet, callback);
        }

        /// <summary>
        /// A store row has null sheet and callback; callers must check the row type before using
        /// either.
        /// </summary>
        public static FreeStyleCatalogueRowViewModel CreateStoreRow(int listIndex)
        {
            return new FreeStyleCatalogueRowViewModelImpl(listIndex, FreeStyleCatalogueRowViewModelType.RowStore, null, null);
        }

        public int GetListIndex()
        {
            return _listIndex;
        }

        public FreeStyleCatalogueRowViewModelType GetCatalogueRowViewModelType()
        {
            return _freeStyleCatalogueRowViewModelType;
        }

        public Sheet.Sheet GetSheet()
        {
            return _sheet;
        }

        public Action<string> GetCallback()
        {
            return _callback;
        }
    }
}
