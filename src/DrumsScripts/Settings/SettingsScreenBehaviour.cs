/*
 * Unity component that implements the settings view: it holds the serialized images, colours and
 * background objects, forwards UI clicks and lifecycle calls to a SettingsPresenter, and applies
 * the presenter's requests as colour changes and SetActive calls. Awake builds the presenter from
 * the scene and application graphs and shows the platform-specific container. Show notifies the
 * presenter before the base transition, entering the Hiding state calls OnHiden, and destruction
 * makes the presenter remove its back listener.
 */
using DrumsScripts.DrumsScene;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Devices;
using DrumsScripts.GlobalInput;
using DrumsScripts.Screen;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.Settings
{
    public class SettingsScreenBehaviour : ScreenBehaviour, SettingsView
    {
        /// <summary>
        /// Created in Awake; every other method here uses it, so none of them can run before Awake.
        /// </summary>
        private SettingsPresenter _presenter;

        /// <summary>
        /// Colours applied to the low and high quality button images; the presenter gives exactly
        /// one image the enabled colour.
        /// </summary>
        [SerializeField] private Color _enableQualityColor;
        [SerializeField] private Color _disableQualityColor;

        [SerializeField] private Image _lowQualityImage;
        [SerializeField] private Image _highQualityImage;

        [SerializeField] private GameObject _androidContainer;
        [SerializeField] private GameObject _iOsContainer;

        [Header("Background")]
        [SerializeField] private GameObject _highQualityBackground;
        [SerializeField] private GameObject _lowQualityBackground;

        #region MonoBehaviour methods

        protected void Awake()
        {
            _presenter = CreatePresenter();
            DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            // Any target other than Android shows the iOS container.
            if (deviceManager.GetDeviceTarget() == DeviceTarget.Android)
            {
                _androidContainer.SetActive(true);
                _iOsContainer.SetActive(false);
            }
            else
            {
                _iOsContainer.SetActive(true);
                _androidContainer.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        #endregion

        #region ScreenBehaviour

        public override void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            // Called before base.Show so the back listener, blur registration and quality handler
            // are in place when the transition starts.
            _presenter.OnShow();
            base.Show(orientation);
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();
            Visibility visibility = GetVisibility();
            // OnHiden runs at the start of the hide transition; reaching Hidden triggers nothing
            // here.
            if (visibility == Visibility.Hiding)
            {
                _presenter.OnHiden();
            }
        }

        #endregion

        #region SettingsView

        public void EnableLowQualityButton()
        {
            _lowQualityImage.color = _enableQualityColor;
        }

        public void DisableLowQualityButton()
        {
            _lowQualityImage.color = _disableQualityColor;
        }

        public void EnableHighQualityButton()
        {
            _highQualityImage.color = _enableQualityColor;
        }

        public void DisableHighQualityButton()
        {
            _highQualityImage.color = _disableQualityColor;
        }

        public void SetHighQualityBackgroundVisibility(bool visible)
        {
            _highQualityBackground.SetActive(visible);
        }

        public void SetLowQualityBackgroundVisibility(bool visible)
        {
            _lowQualityBackground.SetActive(visible);
        }

        /// <summary>
        /// Lets the presenter read visibility through the view interface when handling a back
        /// press.
        /// </summary>
        public Screen.ScreenBehaviour.Visibility GetScreenVisibility()
        {
            return GetVisibility();
        }

        #endregion SettingsView

        #region User Button Action

        /// <summary>
        /// No code here calls these handlers; each one only forwards the click to the presenter.
        /// </summary>
        [UsedImplicitly]
        public void OnBackClicked()
        {
            _presenter.OnBackClicked();
        }

        [UsedImplicitly]
        public void OnLowQualityClicked()
        {
            _presenter.OnLowQualityClicked();
        }

        [UsedImplicitly]
        public void OnHighQualityClicked()
        {
            _presenter.OnHighQualityClicked();
        }

        [UsedImplicitly]
        public void OnInfosClicked()
        {
            _presenter.OnShowInfosClicked();
        }

        #endregion

        /// <summary>
        /// Screen, blur and input managers come from the scene graph, and quality and event
        /// managers from the application graph; the presenter's constructor rejects nulls and reads
        /// the current quality straight away.
        /// </summary>
        private SettingsPresenter CreatePresenter()
        {
            ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
            DrumsScripts.Blur.BlurManager blurManager = DrumsSceneGraph.GetBlurManager();
            DrumsScripts.Quality.QualityManager qualityManager = ApplicationGraph.GetQualityManager();
            DrumsScripts.Event.EventManager eventManager = ApplicationGraph.GetEventManager();
            GlobalInputManager globalInputManager = DrumsSceneGraph.GetGlobalInputManager();
            return new SettingsPresenter(this, screenManager, blurManager, qualityManager, eventManager, globalInputManager);
        }
    }
}
