/*
 * Fills the catalogue from row view models, toggles dimming on the top bar and empty view,
 * switches list scrolling, and reports visibility.
 */
using System.Collections.Generic;
using static DrumsScripts.Screen.ScreenBehaviour;

namespace DrumsScripts.Catalogue
{
    public interface CatalogueView
    {
        void Populate(List<CatalogueRowViewModel> catalogueRowViewModels);
        void EnableTopBarDimForeground();
        void DisableTopBarDimForeground();
        void EnableEmptyViewDimForeground();
        void DisableEmptyViewDimForeground();
        void EnableListScroll();
        void DisableListScroll();
        Visibility GetScreenVisibility();
    }
}
