/*
 * Where the store was opened from, one value per entry point.
 */
namespace DrumsScripts.Store
{
    public enum StoreOpeningOrigin
    {
        FreeStyleNavBar,
        DrumSelectionNavBar,
        DrumSelectionLockedItem,
        CatalogueNavBar,
        CatalogueStoreItem,
        FreeCatalogueNavBar
    }
}
