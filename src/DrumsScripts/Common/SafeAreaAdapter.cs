/*
 * Moves the top edge of this RectTransform down by a fixed margin, and Awake removes this
 * component from its object.
 */
using DrumsScripts.DrumsScene;
using DrumsScripts.GlobalInput;
using DrumsScripts.Screen;
using UnityEngine;

namespace DrumsScripts.Common
{
    public class SafeAreaAdapter : MonoBehaviour
    {
        private void Awake()
        {
            Destroy(this);
        }

        //unity api
        private void Start()
        {
            AdaptForSafeArea(90);
        }

        private void AdaptForSafeArea(float marginTop)
        {
            var rectTransform = GetComponent<RectTransform>();

            // Keeps the x of offsetMax and sets y to -marginTop. With 90, the top edge sits 90
            // units below its anchor.
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -marginTop);
        }
    }
}
