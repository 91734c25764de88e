/*
 * Reports a press on one star to the rating screen, passing the star count set on this component,
 * so the stars light up on pointer down.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DrumsScripts.DrumsScene;

namespace DrumsScripts.Rating.Dialog
{
    public class RatingStarsButton :UnityEngine.MonoBehaviour, IPointerDownHandler
    {
        public int StarNumber;
        public RatingDialogScreenBehaviour RatingDialogScreenBehaviour;

        public void OnPointerDown(PointerEventData eventData)
        {
            RatingDialogScreenBehaviour.OnStarSelected(StarNumber);
        }
    }
}
