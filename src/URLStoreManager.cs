/*
 * Opens a fixed URL when a click on the TextMeshPro text lands on a link tagged link1 or link2,
 * using the assigned camera for the hit test; other links and plain text are ignored.
 */
using DrumsScripts;
using DrumsScripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class URLStoreManager : MonoBehaviour, IPointerClickHandler
{
  /// <summary>
  /// Assigned in the inspector; the hit test uses it to map the screen point onto the text.
  /// </summary>
  public Camera camera;

  private TextMeshProUGUI text;

  private void Awake()
  {
    text = GetComponent<TextMeshProUGUI>();
  }
  
  public void OnPointerClick(PointerEventData eventData)
  {
    // Returns -1 when no link lies under the mouse position.
    int index = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, camera);

    if (index == -1)
    {
      return;
    }
      
    TMP_LinkInfo info = text.textInfo.linkInfo[index];

    switch (info.GetLinkID())
    {
      case "link1":
        Application.OpenURL("https://legal.example/products/drums/tos");
        break;
      case "link2":
        Application.OpenURL("https://legal.example/products/drums/tos");
        break;
    }
  }
}
