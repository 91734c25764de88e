/*
 * Handles touches on one drum image in the game screen and drives its animator. A pointer press is
 * forwarded to the screen behaviour with this drum's id, unless the config manager reports
 * IsGodModActivated. The outcome comes back through SetDrumTouchState, which sets either the good
 * or the wrong pressed flag, and releasing the pointer clears both flags. The remaining methods
 * toggle the tutorial highlight and laylow states, show or hide the next-note marker, and play the
 * auto-press animation.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Drums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DrumsScripts.InGame
{
    public class DrumView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved in scenes under the old field name bound to this
        /// field.
        /// </summary>
        [FormerlySerializedAs("_drumsScreenBehaviour")] 
        [SerializeField] private InGameScreenBehaviour _inGameScreenBehaviour;
        
        [SerializeField] private DrumId _drumId;
        
        [SerializeField] private Image _image;
        [SerializeField] private Image _nextNoteImage;
        
        [SerializeField] private GameObject _notePrefab;

        [SerializeField] private ApplicationPackage.ApplicationConfigManager _configManager;
        private Animator _animatorController;
        private static readonly int PressedState = Animator.StringToHash("pressed");
        private static readonly int PressedWrongState = Animator.StringToHash("wrongPressed");
        private static readonly int AutoPressedAnimation = Animator.StringToHash("AutoPressed");
        private static readonly int TutoHighlightAnimation = Animator.StringToHash("tutoHighlight");
        private static readonly int TutoLaylowAnimation = Animator.StringToHash("tutoLaylow");

        private void Awake()
        {
            _animatorController = GetComponent<Animator>();
            // Touches only count on pixels whose alpha is at least 0.5, so transparent corners of
            // the drum sprite do not trigger a press.
            _image.alphaHitTestMinimumThreshold = 0.5f;
            // Replaces whatever was assigned in the inspector with the shared instance from the
            // application graph.
            _configManager = ApplicationGraph.GetApplicationConfigManager();

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // While god mode is active, presses are dropped here and never reach the screen
            // behaviour.
            if(_configManager.IsGodModActivated()){ return; }
            _inGameScreenBehaviour.OnDrumClicked(_drumId);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _animatorController.SetBool(PressedState, false);
            _animatorController.SetBool(PressedWrongState, false);
        }

        public DrumId GetDrumId()
        {
            return _drumId;
        }

        public void SetNextNoteVisibility(bool visible)
        {
            _nextNoteImage.gameObject.SetActive(visible);
        }

        public void SetDrumTouchState(bool isGood)
        {
            if (isGood)
            {
                _animatorController.SetBool(PressedState, true);
            }
            else
            {
                _animatorController.SetBool(PressedWrongState, true);
            }
        }

        public void TriggerTutoHighlightState(bool shouldHighlight)
        {
            _animatorController.SetBool(TutoHighlightAnimation, shouldHighlight);
        }

        public void TriggerTutoLaylowState(bool shouldLaylow)
        {
            _animatorController.SetBool(TutoLaylowAnimation, shouldLaylow);
        }

        public GameObject GetNotePrefab()
        {
            return _notePrefab;
        }

        public void TriggerAutoPressed()
        {
            _animatorController.Play(AutoPressedAnimation);
        }
    }
}
