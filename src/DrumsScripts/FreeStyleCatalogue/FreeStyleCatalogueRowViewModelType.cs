/*
 * The same two row kinds and numbers as the catalogue enum, kept as a separate type.
 */
namespace DrumsScripts.FreeStyleCatalogue
{
    public enum FreeStyleCatalogueRowViewModelType
    {
        RowSheet = 0,
        RowStore = 1
    }
}
