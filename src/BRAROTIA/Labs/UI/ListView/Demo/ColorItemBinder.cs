/*
 * Static list binder that clones the item prefab for each view and tints it with the model color.
 * The position argument is ignored.
 */
using UnityEngine;

namespace BRAROTIA.Labs.UI.ListView.Demo
{
    public class ColorItemBinder : MonoBehaviour, IStaticBinder<ColorItemView, Color>
    {
        public ColorItemView InternalPrefab;

        public ColorItemView CreateView()
        {
            return Instantiate(InternalPrefab);
        }

        public void Bind(ColorItemView view, Color model, int position)
        {
            view.SetColor(model);
        }
    }
}
