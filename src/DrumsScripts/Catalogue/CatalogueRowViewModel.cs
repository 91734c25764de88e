/*
 * Gives a row's list index, its kind, and a sheet that may be null.
 */
using DrumsScripts.Sheet;
using JetBrains.Annotations;

namespace DrumsScripts.Catalogue
{
    public interface CatalogueRowViewModel
    {
        int GetListIndex();
        CatalogueRowViewModelType GetCatalogueRowViewModelType();
        [CanBeNull] Sheet.Sheet GetSheet();
    }
}
