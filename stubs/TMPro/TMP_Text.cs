// Stand-in for TextMesh Pro (TMPro): text components keep their state; links are parsed from the rich text and found on a single-line layout over the rect.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Center = 514
    }

    public struct TMP_LinkInfo
    {
        internal string id;

        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        public string GetLinkID()
        {
            return id;
        }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// Any word in angle brackets counts as a tag and is dropped, whether TextMesh Pro knows it
        /// or not; TextMesh Pro shows unknown tags as plain text and honours &lt;noparse&gt;, which
        /// this stub does not.
        /// </summary>
        private static readonly Regex _tags = new Regex("<(/?)([a-zA-Z]+)(?:=\"?([^\">]*)\"?)?>");
        private string _text = "";
        [System.NonSerialized] private TMP_TextInfo _textInfo;

        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                _textInfo = null;
            }
        }

        // Rebuilt from the text on first read: visible characters and <link> spans, tags removed.
        public TMP_TextInfo textInfo => _textInfo ?? (_textInfo = Parse(_text));

        private static TMP_TextInfo Parse(string source)
        {
            var info = new TMP_TextInfo();
            var links = new List<TMP_LinkInfo>();
            int visible = 0;
            int position = 0;
            TMP_LinkInfo open = default;
            bool inLink = false;
            foreach (Match tag in _tags.Matches(source))
            {
                visible += tag.Index - position;
                position = tag.Index + tag.Length;
                if (tag.Groups[2].Value != "link")
                {
                    continue;
                }
                if (tag.Groups[1].Value == "")
                {
                    open = new TMP_LinkInfo { id = tag.Groups[3].Value, linkTextfirstCharacterIndex = visible };
                    inLink = true;
                }
                else if (inLink)
                {
                    open.linkTextLength = visible - open.linkTextfirstCharacterIndex;
                    links.Add(open);
                    inLink = false;
                }
            }
            info.characterCount = visible + source.Length - position;
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            return info;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public static class TMP_TextUtilities
    {
        // The visible characters are laid side by side on one line across the text's rect; the
        // character under the position gives the link (its index in textInfo.linkInfo), or -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rectTransform = text.rectTransform;
            TMP_TextInfo info = text.textInfo;
            if (rectTransform == null || info.characterCount == 0)
            {
                return -1;
            }
            Rect rect = rectTransform.rect;
            Vector3 scale = rectTransform.lossyScale;
            Vector3 min = rectTransform.position + new Vector3(rect.xMin * scale.x, rect.yMin * scale.y, 0f);
            Vector3 max = rectTransform.position + new Vector3(rect.xMax * scale.x, rect.yMax * scale.y, 0f);
            if (camera != null)
            {
                min = camera.WorldToScreenPoint(min);
                max = camera.WorldToScreenPoint(max);
            }
            if (position.x < min.x || position.x >= max.x || position.y < min.y || position.y > max.y)
            {
                return -1;
            }
            // Each visible character gets an equal share of the width, unlike TextMesh Pro, which
            // tests each character's own bounds: with 10 characters between x 100 and 300, x 150
            // gives (50 / 200) × 10 = 2.5, so character 2.
            int character = (int)((position.x - min.x) / (max.x - min.x) * info.characterCount);
            for (int i = 0; i < info.linkCount; i++)
            {
                TMP_LinkInfo link = info.linkInfo[i];
                if (character >= link.linkTextfirstCharacterIndex && character < link.linkTextfirstCharacterIndex + link.linkTextLength)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
