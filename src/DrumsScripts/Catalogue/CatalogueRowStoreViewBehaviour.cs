/*
 * Unity view for the catalogue's store row; it implements CatalogueRowStoreView for the presenter
 * it builds. Awake checks the serialized references and creates the presenter from the scene and
 * application graphs. Its Start and OnDestroy calls, clicks and list index are forwarded to the
 * presenter. The presenter calls back to tint the button and image, show or hide the dim overlay,
 * and lay out the content container.
 */
using JetBrains.Annotations;
using DrumsScripts.Common;
using DrumsScripts.DrumsScene;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DrumsScripts.Catalogue
{
    public class CatalogueRowStoreViewBehaviour :
        MonoBehaviour,
        CatalogueRowStoreView
    {
        private static readonly Color DefaultBackgroundLighter = Color.white;
        /// <summary>
        /// A 97% grey, just off white, so alternating rows stay distinguishable.
        /// </summary>
        private static readonly Color DefaultBackgroundDarker = new Color(0.97f, 0.97f, 0.97f);

        /// <summary>
        /// 60 units of inset on each side of the content.
        /// </summary>
        private const float DefaultHorizontalPaddingForDeviceWithNotch = 20f * 3f;

        private CatalogueRowStorePresenter _presenter;

        [SerializeField] private Button _rowButton;
        [SerializeField] private Image _rowImage;

        [SerializeField] private RectTransform _contentContainerRectTransform;

        [SerializeField] private Color _rowBackgroundLighter = DefaultBackgroundLighter;
        [SerializeField] private Color _rowBackgroundDarker = DefaultBackgroundDarker;

        [SerializeField] private GameObject _dimForegroundGameObject;

        [SerializeField] private float _horizontalPaddingForDeviceWithNotch =
            DefaultHorizontalPaddingForDeviceWithNotch;

        //unity api
        private void Awake()
        {
            Precondition.CheckNotNull(_rowButton);
            Precondition.CheckNotNull(_rowImage);

            Precondition.CheckNotNull(_rowBackgroundLighter);
            Precondition.CheckNotNull(_rowBackgroundDarker);

            Precondition.CheckNotNull(_contentContainerRectTransform);
            Precondition.CheckNotNull(_dimForegroundGameObject);

            // Created in Awake rather than Start, so SetListIndex reaches a presenter as soon as
            // Awake has run.
            _presenter = CreatePresenter();
        }

        //unity api
        private void Start()
        {
            _presenter.Start();
        }

        //unity api
        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        public void SetRowBackgroundDarker()
        {
            // Button.colors is a ColorBlock struct, so it is copied, edited and assigned back.
            // Editing the returned copy alone would not change the button.
            var colors = _rowButton.colors;
            colors.normalColor = _rowBackgroundDarker;
            _rowButton.colors = colors;

            // The image is tinted to the same colour so the resting background matches the
            // button's normal colour.
            _rowImage.color = _rowBackgroundDarker;
        }

        public void SetRowBackgroundLighter()
        {
            var colors = _rowButton.colors;
            colors.normalColor = _rowBackgroundLighter;
            _rowButton.colors = colors;

            _rowImage.color = _rowBackgroundLighter;
        }

        public void EnableHorizontalPadding()
        {
            ApplyPadding(_contentContainerRectTransform, _horizontalPaddingForDeviceWithNotch,
                _horizontalPaddingForDeviceWithNotch, DefaultHeight, DefaultPosY);
        }

        public void DisableHorizontalPadding()
        {
            ApplyPadding(_contentContainerRectTransform, 0, 0, DefaultHeight, DefaultPosY);
        }

        public void EnableDimForeground()
        {
            _dimForegroundGameObject.SetActive(true);
        }

        public void DisableDimForeground()
        {
            _dimForegroundGameObject.SetActive(false);
        }

        public void SetListIndex(int listIndex)
        {
            _presenter.OnListIndexChanged(listIndex);
        }

        /// <summary>
        /// Both click entry points end in the same presenter action of opening the store.
        /// </summary>
        [UsedImplicitly]
        public void OnRowClicked()
        {
            _presenter.OnRowClicked();
        }

        //unity api - button event
        [UsedImplicitly]
        public void OnButtonClicked()
        {
            _presenter.OnButtonClicked();
        }

        /// <summary>
        /// Anchor coordinates for ApplyPadding. x spans the full width, and y pins both anchors to
        /// the vertical centre.
        /// </summary>
        private const float DefaultOffsetMinX = 0f;
        private const float DefaultOffsetMinY = 0.5f;
        private const float DefaultOffsetMaxX = 1f;
        private const float DefaultOffsetMaxY = 0.5f;

        private const float DefaultHeight = 176f;
        private const float DefaultPosY = 0f;

        /// <summary>
        /// The anchors stretch horizontally and meet at mid-height, so offsets give left and right
        /// insets and a fixed height centred at posY. For left = right = 60, height 176 and posY 0:
        /// offsetMin is (60, -88) and offsetMax is (-60, 88), a 176-unit-tall box inset 60 on each
        /// side.
        /// </summary>
        private static void ApplyPadding(RectTransform rectTransform, float left, float right,
            float height = DefaultHeight, float posY = DefaultPosY)
        {

            rectTransform.anchorMin = new Vector2(DefaultOffsetMinX, DefaultOffsetMinY);
            rectTransform.anchorMax = new Vector2(DefaultOffsetMaxX, DefaultOffsetMaxY);

            var offsetMin = new Vector2(left, posY - height / 2f);
            var offsetMax = new Vector2(-right, offsetMin.y + height);

            rectTransform.offsetMin = offsetMin;
            rectTransform.offsetMax = offsetMax;
        }

        private CatalogueRowStorePresenter CreatePresenter()
        {
            // The notch check runs only here, so the layout reflects the device state when the
            // presenter is built.
            var screenManager = DrumsSceneGraph.GetScreenManager();
            var featureDiscoveryManager = DrumsSceneGraph.GetFeatureDiscoveryManager();
            var deviceManager = ApplicationPackage.ApplicationGraph.GetDeviceManager();
            var deviceWithNotch = deviceManager.IsIphoneWithNotch();

            return new CatalogueRowStorePresenter(this, screenManager, featureDiscoveryManager,
                deviceWithNotch);
        }
    }
}
