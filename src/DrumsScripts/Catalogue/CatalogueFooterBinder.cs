/*
 * Creates catalogue footer views from a prefab and fills each one with a text model.
 */
using BRAROTIA.Labs.UI.ListView;
using UnityEngine;


namespace DrumsScripts.Catalogue
{
    public class CatalogueFooterBinder : MonoBehaviour, IFooterBinder<CatalogueFooterView, string>
    {
        public CatalogueFooterView CatalogueFooterView;

        public CatalogueFooterView CreateView()
        {
            // A new copy of the assigned prefab is made for each view requested.
            return Instantiate(this.CatalogueFooterView);
        }

        public void Bind(CatalogueFooterView view, string model)
        {
            view.SetModel(model);
        }
    }
}
