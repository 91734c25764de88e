/*
 * Drives a screen's show and hide transitions through a four-state visibility machine, a Canvas
 * and an Animator. Show and Hide play a directional animation and set Showing or Hiding; the
 * matching end handler then sets Shown or Hidden, and hiding disables the canvas only at that
 * point. A request that arrives mid-transition in the opposite direction resets the animator and
 * completes instantly. Calls made before Start are remembered, the last call winning, and replayed
 * from Start. Subclasses react to state changes by overriding OnVisibilityChanged.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Screen
{
    public class ScreenBehaviour : MonoBehaviour, Screen
    {
        /// <summary>
        /// Animator state hashes are computed once, so Play does not hash the name on each call.
        /// </summary>
        private static readonly int ShowBottomAnimationHash = Animator.StringToHash("ShowBottom");
        private static readonly int HideBottomAnimationHash = Animator.StringToHash("HideBottom");
        private static readonly int ShowLeftAnimationHash = Animator.StringToHash("ShowLeft");
        private static readonly int HideLeftAnimationHash = Animator.StringToHash("HideLeft");
        private static readonly int ShowRightAnimationHash = Animator.StringToHash("ShowRight");
        private static readonly int HideRightAnimationHash = Animator.StringToHash("HideRight");

        [SerializeField] private Canvas _internalCanvas;

        [SerializeField] private Animator _internalAnimatorController;

        public enum Visibility
        {
            Showing,
            Shown,
            Hiding,
            Hidden
        }

        /// <summary>
        /// A new screen counts as Hidden until Start sees an enabled canvas.
        /// </summary>
        private Visibility _currentVisibility = Visibility.Hidden;
        private bool _initialized = false;
        private bool _showCalledBeforeInit = false;
        private bool _hideCalledBeforeInit = false;

        /// <summary>
        /// A canvas already enabled in the scene is taken as Shown, passing through Showing so
        /// OnVisibilityChanged fires for both states. A deferred request is replayed with Bottom
        /// orientation, whatever orientation was passed, and only if it would change the state.
        /// </summary>
        protected virtual void Start()
        {
            if (_internalCanvas.enabled)
            {
                SetInternalVisibility(Visibility.Showing);
                SetInternalVisibility(Visibility.Shown);
            }

            _initialized = true;
            if (_showCalledBeforeInit && _currentVisibility == Visibility.Hidden)
            {
                Show(ScreenTransitionOrientation.Bottom);
            }
            else if (_hideCalledBeforeInit && _currentVisibility == Visibility.Shown)
            {
                Hide(ScreenTransitionOrientation.Bottom);
            }
        }

        /// <summary>
        /// Ignored while Shown or Showing. Interrupting Hiding forces orientation None: the
        /// animator reset stops the hide clip, the canvas is re-enabled and the state goes straight
        /// to Shown with no animation.
        /// </summary>
        public virtual void Show(ScreenTransitionOrientation orientation =
            ScreenTransitionOrientation.Bottom)
        {
            if (!_initialized)
            {
                _showCalledBeforeInit = true;
                _hideCalledBeforeInit = false;
                return;
            }
            if (_currentVisibility == Visibility.Shown ||
                _currentVisibility == Visibility.Showing)
            {
                return;
            }

            if (_currentVisibility == Visibility.Hiding)
            {
                orientation = ScreenTransitionOrientation.None;
                ResetInternalAnimatorController();
            }

            SetInternalVisibility(Visibility.Showing);
            _internalCanvas.enabled = true;

            switch (orientation)
            {
                case ScreenTransitionOrientation.Bottom:
                    _internalAnimatorController.Play(ShowBottomAnimationHash);
                    break;
                case ScreenTransitionOrientation.Left:
                    _internalAnimatorController.Play(ShowLeftAnimationHash);
                    break;
                case ScreenTransitionOrientation.Right:
                    _internalAnimatorController.Play(ShowRightAnimationHash);
                    break;
                // None skips the animation, so no end handler will run and the state must be set
                // to Shown here.
                case ScreenTransitionOrientation.None:
                    SetInternalVisibility(Visibility.Shown);
                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(orientation), orientation, null);
            }
        }

        /// <summary>
        /// Mirror of Show: ignored while Hidden or Hiding, and interrupting Showing resets the
        /// animator and hides at once with orientation None. The canvas stays enabled while the
        /// hide animation plays.
        /// </summary>
        public void Hide(ScreenTransitionOrientation orientation =
            ScreenTransitionOrientation.Bottom)
        {
            if (!_initialized)
            {
                _showCalledBeforeInit = false;
                _hideCalledBeforeInit = true;
                return;
            }
            if (_currentVisibility == Visibility.Hidden ||
                _currentVisibility == Visibility.Hiding)
            {
                return;
            }

            if (_currentVisibility == Visibility.Showing)
            {
                orientation = ScreenTransitionOrientation.None;
                ResetInternalAnimatorController();
            }

            SetInternalVisibility(Visibility.Hiding);

            switch (orientation)
            {
                case ScreenTransitionOrientation.Bottom:
                    _internalAnimatorController.Play(HideBottomAnimationHash);
                    break;
                case ScreenTransitionOrientation.Left:
                    _internalAnimatorController.Play(HideLeftAnimationHash);
                    break;
                case ScreenTransitionOrientation.Right:
                    _internalAnimatorController.Play(HideRightAnimationHash);
                    break;
                case ScreenTransitionOrientation.None:
                    _internalCanvas.enabled = false;
                    SetInternalVisibility(Visibility.Hidden);
                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(orientation), orientation, null);
            }
        }

        protected Visibility GetVisibility()
        {
            return _currentVisibility;
        }


        /// <summary>
        /// Called after each actual state change; the base version does nothing.
        /// </summary>
        protected virtual void OnVisibilityChanged()
        {
        }


        /// <summary>
        /// Assigning the current state again is a no-op, so OnVisibilityChanged runs only on real
        /// changes.
        /// </summary>
        private void SetInternalVisibility(Visibility visibility)
        {
            if (_currentVisibility == visibility)
            {
                return;
            }

            _currentVisibility = visibility;
            OnVisibilityChanged();
        }

        /// <summary>
        /// Disabling, rebinding and re-enabling returns the animator to its default state. This
        /// drops the clip that was playing, whose end handler would otherwise find the state no
        /// longer matching and throw.
        /// </summary>
        private void ResetInternalAnimatorController()
        {
            _internalAnimatorController.enabled = false;
            _internalAnimatorController.Rebind();
            _internalAnimatorController.enabled = true;
        }

        /// <summary>
        /// Invoked by name from outside this class, as [UsedImplicitly] marks, when a show
        /// animation finishes; any state other than Showing throws.
        /// </summary>
        [UsedImplicitly]
        private void OnShowAnimationEnd()
        {
            if (_currentVisibility != Visibility.Showing)
            {
                throw new Exception("There are problem with the state, cannot be Showing");
            }

            SetInternalVisibility(Visibility.Shown);
        }

        /// <summary>
        /// Counterpart for hide animations: it requires Hiding, then disables the canvas and sets
        /// Hidden.
        /// </summary>
        [UsedImplicitly]
        private void OnHideAnimationEnd()
        {
            if (_currentVisibility != Visibility.Hiding)
            {
                throw new Exception("There are problem with the state, cannot be Hiding");
            }

            _internalCanvas.enabled = false;
            SetInternalVisibility(Visibility.Hidden);
        }
    }
}
