// Stand-in for Unity's UnityEngine.UI (uGUI) graphics (Graphic, Image, Text, Mask) and layout components: plain state, no drawing, no layout pass.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Empty here; Unity's lists Simple, Sliced, Tiled and Filled.
        /// </summary>
        public enum Type
        {
        }

        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Mask : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity's enum also has ConstantPhysicalSize, and Unity offers Expand and Shrink match
        /// modes; this stub lacks both, so scaling only blends width and height.
        /// </summary>
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize
        }

        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }

        // Unity's "match width or height" rule: a log-space blend of the width and height ratios.
        public float ComputeScaleFactor()
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize)
            {
                return scaleFactor;
            }
            float logWidth = Mathf.Log(Screen.width / referenceResolution.x, 2);
            float logHeight = Mathf.Log(Screen.height / referenceResolution.y, 2);
            return Mathf.Pow(2, Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight));
        }
    }
}
