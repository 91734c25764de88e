/*
 * The two catalogue row kinds: a sheet row (0) and a store row (1).
 */
namespace DrumsScripts.Catalogue
{
    public enum CatalogueRowViewModelType
    {
        RowSheet = 0,
        RowStore = 1
    }
}
