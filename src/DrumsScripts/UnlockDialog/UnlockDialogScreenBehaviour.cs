using DrumsScripts.ApplicationPackage;
using DrumsScripts.Blur;
using DrumsScripts.DrumsScene;
using DrumsScripts.Quality;
using DrumsScripts.Screen;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.UnlockDialog
{
    /// <summary>
    /// Unity behaviour for the unlock dialog screen, acting both as the screen that ScreenManager
    /// shows and as the view its UnlockDialogPresenter controls. It builds the presenter in Awake
    /// from the scene blur manager and the application quality manager. Lifecycle and visibility
    /// changes are forwarded to the presenter, which calls back into this class to toggle
    /// backgrounds, play the animation and hide.
    /// </summary>
    public class UnlockDialogScreenBehaviour : ScreenBehaviour, UnlockDialogScreen, UnlockDialogView
    {
        /// <summary>
        /// Hashed once for the whole class, so playing the animation does not hash the state name
        /// each time.
        /// </summary>
        private static readonly int StartAnimationHash = Animator.StringToHash("Start");

        private UnlockDialogPresenter _presenter;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private GameObject _highQualityBackground;

        [SerializeField]
        private GameObject _lowQualityBackground;
        
        protected void Awake()
        {
            BlurManager blurManager = DrumsSceneGraph.GetBlurManager();
            QualityManager qualityManager = ApplicationGraph.GetQualityManager();
            
            _presenter = new UnlockDialogPresenter(this, blurManager, qualityManager);
        }

        protected override void Start()
        {
            base.Start();
            _presenter.OnStart();
        }

        public override void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            // The base transition starts first, and only then does the presenter register blur and
            // start the animation.
            base.Show(orientation);
            _presenter.OnScreenShown();
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();
            // Only the Hiding state is handled, so blur is unregistered when hiding begins, not
            // when it ends.
            switch (GetVisibility())
            {
                case Visibility.Hiding:
                    _presenter.OnHiden();
                    break;
            }
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        public void HideView()
        {
            Hide();
        }

        public void StartAnimation()
        {
            // Layer -1 and normalized time 0 restart the "Start" state from its beginning, even
            // when the dialog is shown again.
            _animator.Play(StartAnimationHash, -1, 0);
        }

        public void SetHighQualityBackgroundVisibility(bool visible)
        {
            _highQualityBackground.SetActive(visible);
        }

        public void SetLowQualityBackgroundVisibility(bool visible)
        {
            _lowQualityBackground.SetActive(visible);
        }

        [UsedImplicitly]
        public void OnOkClicked()
        {
            _presenter.OnOkClicked();
        }
    }
}
