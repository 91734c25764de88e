/*
 * Row data: list index, row kind, sheet, and a string callback carried with each row.
 */
using System;

namespace DrumsScripts.FreeStyleCatalogue
{
    public interface FreeStyleCatalogueRowViewModel
    {
        int GetListIndex();
        FreeStyleCatalogueRowViewModelType GetCatalogueRowViewModelType();
        Sheet.Sheet GetSheet();
        Action<string> GetCallback();
    }
}
