/*
 * Handles clicks on a TextMeshPro text: it finds the link tag under the mouse position and opens a
 * fixed URL chosen by that link's ID. Clicks on plain text or on links with other IDs do nothing.
 */
using DrumsScripts.DrumsScene;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DrumsScripts.Common
{
  [RequireComponent(typeof(TextMeshProUGUI))]
  public class TextMeshProLinkClickHandler : MonoBehaviour, IPointerClickHandler
  {
    private TextMeshProUGUI _text;

    private void Awake()
    {
      _text = GetComponent<TextMeshProUGUI>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      // The camera lets the link hit test map the screen point onto the text.
      Camera emtpyWorldCamera = DrumsSceneGraph.GetMainCamera();

      int index = TMP_TextUtilities.FindIntersectingLink(_text, Input.mousePosition, emtpyWorldCamera);

      // FindIntersectingLink returns -1 when no link lies under the point.
      if (index == -1)
      {
        return;
      }
            
      // The ID is the value written in the link tag of the text markup.
      TMP_LinkInfo info = _text.textInfo.linkInfo[index];
      
      if (info.GetLinkID() == "link1")
      {
        Application.OpenURL("https://legal.example/products/drums/tos");  
      }
      else if (info.GetLinkID() == "link2")
      {
        Application.OpenURL("https://legal.example/products/drums/tos");
      }
      else if (info.GetLinkID() == "link3")
      {
        Application.OpenURL("https://storage.example/subscriptions/terms_of_service/android/android_tos_subscriptions_drums.html");
      }
    }
  }
}
