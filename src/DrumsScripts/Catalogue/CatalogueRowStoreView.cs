/*
 * Holds just the shade, padding and dimming setters of the sheet row, for store rows.
 */
namespace DrumsScripts.Catalogue
{
    public interface CatalogueRowStoreView
    {
        void SetRowBackgroundDarker();
        void SetRowBackgroundLighter();
        void EnableHorizontalPadding();
        void DisableHorizontalPadding();
        void EnableDimForeground();
        void DisableDimForeground();
    }
}
