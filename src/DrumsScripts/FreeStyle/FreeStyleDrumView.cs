/*
 * Makes one drum image respond to presses. Pointer down and pointer up set the animator's
 * "pressed" bool and raise an event carrying the configured DrumId. Awake expects an Animator and
 * an Image on the same object, and SetSprite swaps the displayed image.
 */
using System;
using DrumsScripts.Drums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DrumsScripts.FreeStyle
{
    public class FreeStyleDrumView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private DrumId _drumId;

        /// <summary>
        /// The parameter hash is computed once and shared by all instances, instead of hashing the
        /// string on each press.
        /// </summary>
        private static readonly int PressedState = Animator.StringToHash("pressed");

        private Animator _animatorController;
        private Image _image;

        public event Action<DrumId> OnDrumPointerDown;
        public event Action<DrumId> OnDrumPointerUp;

        private void Awake()
        {
            _animatorController = GetComponent<Animator>();
            _image = GetComponent<Image>();
            _image.alphaHitTestMinimumThreshold = 0.5f; // Allows to use holes in texture 4 drums sprite        
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The animation is set before listeners run, so it plays even if a listener throws.
            _animatorController.SetBool(PressedState, true);
            if (OnDrumPointerDown != null)
            {
                OnDrumPointerDown(_drumId);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _animatorController.SetBool(PressedState, false);
            if (OnDrumPointerUp != null)
            {
                OnDrumPointerUp(_drumId);
            }
        }

        public DrumId GetDrumId()
        {
            return _drumId;
        }

        public void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }
    }
}
