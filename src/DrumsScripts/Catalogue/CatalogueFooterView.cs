/*
 * Displays the footer's text model in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.Catalogue
{
    public class CatalogueFooterView : MonoBehaviour
    {
        public Text TextUi;

        public void SetModel(string text)
        {
            TextUi.text = text;
        }
    }
}
