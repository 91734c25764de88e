/*
 * Unity screen behaviour for free-style drumming, implementing the view side of
 * FreeStylePresenter. Awake wires every serialized drum view's pointer events to the presenter and
 * builds the presenter from the scene graph managers; Start and OnDestroy forward lifecycle calls.
 * Visibility changes are mapped to presenter callbacks, and the presenter in turn calls back into
 * the view methods here to set sprites, reorder drum layers, toggle the pedal animation and notify
 * the embedded player. Navigation buttons are bound from the scene and relay to the presenter.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Drums;
using DrumsScripts.DrumsScene;
using DrumsScripts.FreeStylePlayer;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.FreeStyle
{
    public class FreeStyleScreen : ScreenBehaviour, FreeStyleView
    {
        /// <summary>
        /// Animator names are hashed once, so each Play or SetBool call does not hash the string
        /// again.
        /// </summary>
        private static readonly int PlayButtonHighlightAnimation = Animator.StringToHash("Highlight");
        private static readonly int PlayButtonIdleAnimation = Animator.StringToHash("Idle");
        private static readonly int PedalPressedState = Animator.StringToHash("pressed");

        [SerializeField] private List<FreeStyleDrumView> _drums;
        [SerializeField] private GameObject _vipButton;
        [SerializeField] private Animator _playButtonAnimator;
        [SerializeField] private Image _bgImage;
        [SerializeField] private GameObject _pedal;
        [SerializeField] private Animator _handleAnimatorController;
        [SerializeField] private FreeStylePlayerViewBehaviour _player;

        private FreeStylePresenter _presenter;

        /// <summary>
        /// The presenter is created here rather than in Start because Start calls
        /// _presenter.OnStart, and drum pointer events may arrive as soon as the subscriptions
        /// above exist.
        /// </summary>
        protected void Awake()
        {
            foreach (var drumView in _drums)
            {
                drumView.OnDrumPointerDown += OnDrumPointerDown;
                drumView.OnDrumPointerUp += OnDrumPointerUp;
            }

            _presenter = CreatePresenter();
        }

        protected override void Start()
        {
            base.Start();
            _presenter.OnStart();
        }

        /// <summary>
        /// Tells the presenter first so it drops its sample-pack subscription, then detaches from
        /// the drum views, reversing the Awake wiring.
        /// </summary>
        private void OnDestroy()
        {
            _presenter.OnDestroy();
            foreach (var drumView in _drums)
            {
                drumView.OnDrumPointerDown -= OnDrumPointerDown;
                drumView.OnDrumPointerUp -= OnDrumPointerUp;
            }
        }

        /// <summary>
        /// The requested orientation is ignored: the base class is always asked to show with no
        /// transition.
        /// </summary>
        public override void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            base.Show(ScreenTransitionOrientation.None);
            _presenter.OnScreenShow();
        }

        /// <summary>
        /// Showing and Shown both end up hiding the drums screen; Hiding tells the player the
        /// screen is going away. Hidden needs no action here.
        /// </summary>
        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();
            switch (GetVisibility())
            {
                case ScreenBehaviour.Visibility.Showing:
                    _presenter.OnScreenShowed();
                    break;
                case ScreenBehaviour.Visibility.Shown:
                    _presenter.OnScreenInAnimationIsOver();
                    break;
                case ScreenBehaviour.Visibility.Hiding:
                    _presenter.OnScreenHide();
                    break;
            }
        }

        private void OnDrumPointerDown(DrumId drumId)
        {
            _presenter.OnDrumPointerDown(drumId);
        }

        private void OnDrumPointerUp(DrumId drumId)
        {
            _presenter.OnDrumPointerUp(drumId);
        }

        public void DisplayVipButton(bool display)
        {
            _vipButton.SetActive(display);
        }

        public void HighlightPlayButton(bool shouldHighlight)
        {
            _playButtonAnimator.Play(shouldHighlight ? PlayButtonHighlightAnimation : PlayButtonIdleAnimation);
        }

        /// <summary>
        /// Built fresh on each call in the order of the serialized list; an id appears twice if two
        /// drum views share it.
        /// </summary>
        public List<DrumId> GetSupportedDrumIds()
        {
            var drumIds = new List<DrumId>();
            foreach (FreeStyleDrumView drumView in _drums)
            {
                drumIds.Add(drumView.GetDrumId());
            }
            return drumIds;
        }

        /// <summary>
        /// Only the first view with a matching id gets the sprite. If no view matches, an exception
        /// is thrown rather than the call being silently ignored.
        /// </summary>
        public void SetDrumSprite(DrumId drumId, Sprite sprite)
        {
            foreach (FreeStyleDrumView drumView in _drums)
            {
                if (drumView.GetDrumId() != drumId)
                {
                    continue;
                }

                drumView.SetSprite(sprite);
                return;
            }

            throw new Exception("Not supported drumId: " + drumId);
        }

        public void SetBgSprite(Sprite sprite)
        {
            _bgImage.sprite = sprite;
        }

        /// <summary>
        /// Each SetAsLastSibling moves a drum to the end of its parent, and later siblings draw on
        /// top in Unity UI. So in the classic layout Ride ends up above the other drums and the
        /// active pedal above everything. In the other layout Kick is topmost and the pedal is
        /// hidden. The order of calls is the layer order.
        /// </summary>
        public void SwitchSiblingOrder(bool classic)
        {
            if (classic)
            {
                SetDrumAsLastSibling(DrumId.LowTom);
                SetDrumAsLastSibling(DrumId.Kick);
                SetDrumAsLastSibling(DrumId.HiTom);
                SetDrumAsLastSibling(DrumId.MidTom);
                SetDrumAsLastSibling(DrumId.Snare);
                SetDrumAsLastSibling(DrumId.HitHatClosed);
                SetDrumAsLastSibling(DrumId.Crash1);
                SetDrumAsLastSibling(DrumId.Ride);
                _pedal.SetActive(true);
                _pedal.gameObject.transform.SetAsLastSibling();
            }
            else
            {
                SetDrumAsLastSibling(DrumId.Crash1);
                SetDrumAsLastSibling(DrumId.Ride);
                SetDrumAsLastSibling(DrumId.HiTom);
                SetDrumAsLastSibling(DrumId.MidTom);
                SetDrumAsLastSibling(DrumId.LowTom);
                SetDrumAsLastSibling(DrumId.HitHatClosed);
                SetDrumAsLastSibling(DrumId.Snare);
                SetDrumAsLastSibling(DrumId.Kick);
                _pedal.SetActive(false);
            }
        }

        public void SetPedalPressed()
        {
            _handleAnimatorController.SetBool(PedalPressedState, true);
        }

        public void SetPedalUnpressed()
        {
            _handleAnimatorController.SetBool(PedalPressedState, false);
        }

        public void NotifyPlayerScreenShow()
        {
            _player.OnScreenShow();
        }

        public void NotifyPlayerScreenHide()
        {
            _player.OnScreenHide();
        }

        [UsedImplicitly]
        public void OnGoCatalogueButtonClicked()
        {
            _presenter.OnGoCatalogueButtonClicked();
        }

        [UsedImplicitly]
        public void OnGoStoreButtonClicked()
        {
            _presenter.OnGoStoreButtonClicked();
        }

        [UsedImplicitly]
        public void OnGoDrumsListButtonClicked()
        {
            _presenter.OnGoDrumsListButtonClicked();
        }

        /// <summary>
        /// Unlike SetDrumSprite, this moves every drum with the id and does nothing when none
        /// matches.
        /// </summary>
        private void SetDrumAsLastSibling(DrumId drumId)
        {
            foreach (var drum in _drums)
            {
                if (drum.GetDrumId() == drumId)
                {
                    drum.gameObject.transform.SetAsLastSibling();
                }
            }
        }

        /// <summary>
        /// Managers are fetched from the scene graph once, with this screen passed in as the view.
        /// </summary>
        private FreeStylePresenter CreatePresenter()
        {
            var sampleManager = DrumsSceneGraph.GetSampleManager();
            var inAppManager = DrumsSceneGraph.GetInAppManager();
            var screenManager = DrumsSceneGraph.GetScreenManager();
            var playerManager = DrumsSceneGraph.GetPlayerManager();
            return new FreeStylePresenter(this, sampleManager, inAppManager, screenManager, playerManager);
        }
    }
}
