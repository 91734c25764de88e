/*
 * Populates the free-style catalogue from row view models, sets one string callback for item
 * clicks, hides itself, and reports visibility.
 */
using System;
using System.Collections.Generic;
using static DrumsScripts.Screen.ScreenBehaviour;

namespace DrumsScripts.FreeStyleCatalogue
{
    public interface FreeStyleCatalogueView
    {
        void HideScreen();
        void Populate(List<FreeStyleCatalogueRowViewModel> rowViewModel);
        void SetItemClickedCallback(Action<string> onSheetSelectedCallback);
        Visibility GetScreenVisibility();
    }
}
