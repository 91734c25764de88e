/*
 * On Awake, replaces the sibling Text's content with the translation of key, upper-cased when
 * ForceAllCaps is set; it runs once only.
 */
using DrumsScripts.i18n;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.Common
{
    public class TranslatableElement : MonoBehaviour
    {
        private Text _textContainer;
        public string key;
        public bool ForceAllCaps;

        void Awake()
        {
            _textContainer = gameObject.GetComponent<Text>();
            string value = key.Translate();
            _textContainer.text = ForceAllCaps ? value.ToUpper() : value;
        }
    }
}
