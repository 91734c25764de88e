/*
 * List item view that tints its Image with the color it is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRAROTIA.Labs.UI.ListView.Demo
{
    public class ColorItemView : MonoBehaviour
    {
        public Image InternalImage;

        public void SetColor(Color color)
        {
            InternalImage.color = color;
        }
    }
}
