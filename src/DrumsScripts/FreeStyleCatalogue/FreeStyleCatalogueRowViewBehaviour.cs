/*
 * Unity list cell for one free-style catalogue sheet row. It acts as the table view cell and as
 * the view of FreeStyleCatalogueRowPresenter, forwarding button clicks, the list index and the
 * bound sheet to the presenter, and applying the presenter's calls to text, sprites, the progress
 * fill, background colors and horizontal padding. The presenter is created lazily on first enable
 * and then enabled and disabled along with the component, so its preview subscriptions exist only
 * while the cell is active.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Common.TableView;
using DrumsScripts.DrumsScene;
using DrumsScripts.Preview;
using DrumsScripts.Sheet;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DrumsScripts.FreeStyleCatalogue
{
    public class FreeStyleCatalogueRowViewBehaviour : MonoBehaviour, ITableViewCell, FreeStyleCatalogueRowView
    {
        /// <summary>
        /// Horizontal inset applied on each side on notched devices; the serialized field below
        /// starts with this value.
        /// </summary>
        private const float DefaultHorizontalPaddingForDeviceWithNotch = 60f;
        private static readonly Color DefaultBackgroundLighterColor = Color.white;
        /// <summary>
        /// The darker row tint is a light grey with 0.97 in each channel, paired with white for the
        /// lighter rows.
        /// </summary>
        private static readonly Color DefaultBackgroundDarkerColor = new Color(0.97f, 0.97f, 0.97f);

        [SerializeField]
        private Image _internalPreviewImage;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _subtitle;
        [SerializeField]
        private Text _duration;
        [SerializeField]
        private Sprite _inPreviewIndicator;
        [SerializeField]
        private Sprite _notInPreviewIndicator;
        [SerializeField]
        private Image _previewProgress;
        [SerializeField]
        private Button _rowButton;
        [SerializeField]
        private Image _rowImage;
        [SerializeField]
        private RectTransform _contentContainerRectTransform;
        [SerializeField]
        private Color _rowBackgroundLighterColor = DefaultBackgroundLighterColor;
        [SerializeField]
        private Color _rowBackgroundDarkerColor = DefaultBackgroundDarkerColor;
        [SerializeField]
        private float _horizontalPaddingForDeviceWithNotch = DefaultHorizontalPaddingForDeviceWithNotch;

        private FreeStyleCatalogueRowPresenter _presenter;

        /// <summary>
        /// Public so the owning table can set it, and hidden in the Inspector; GetCellIndex just
        /// returns it.
        /// </summary>
        [HideInInspector]
        public int CellIndex;

        private void Awake()
        {
            Precondition.CheckNotNull(_internalPreviewImage);
            Precondition.CheckNotNull(_title);
            Precondition.CheckNotNull(_subtitle);
            Precondition.CheckNotNull(_duration);
            Precondition.CheckNotNull(_inPreviewIndicator);
            Precondition.CheckNotNull(_notInPreviewIndicator);
            Precondition.CheckNotNull(_previewProgress);
            Precondition.CheckNotNull(_rowButton);
            Precondition.CheckNotNull(_rowImage);
            Precondition.CheckNotNull(_rowBackgroundLighterColor);
            Precondition.CheckNotNull(_rowBackgroundDarkerColor);
        }

        /// <summary>
        /// Created here, not in Awake, and reused across later enables; each OnEnable is matched by
        /// an OnDisable, which keeps the presenter's already-enabled guard from throwing.
        /// </summary>
        private void OnEnable()
        {
            if (_presenter == null)
            {
                _presenter = CreatePresenter();
            }

            _presenter.Enable();
        }

        private void OnDisable()
        {
            _presenter.Disable();
        }

        private void Update()
        {
            _presenter.Update();
        }

        public int GetCellIndex()
        {
            return CellIndex;
        }

        /// <summary>
        /// No reset is done on reuse; SetModel and SetListIndex overwrite the shown state when the
        /// cell is rebound.
        /// </summary>
        public void prepareForReuse()
        {
            // ignored
        }

        public void SetTitle(string title)
        {
            _title.text = title;
        }

        public void SetSubtitle(string subtitle)
        {
            _subtitle.text = subtitle;
        }

        /// <summary>
        /// The progress image is shown only while playing, so a stale fill is not seen on rows that
        /// are not previewing.
        /// </summary>
        public void SetPreviewIndicator(bool playing)
        {
            _internalPreviewImage.sprite = playing ? _inPreviewIndicator : _notInPreviewIndicator;
            _previewProgress.gameObject.SetActive(playing);
        }

        /// <summary>
        /// Shows a native popup whose single OK action does nothing beyond closing it.
        /// </summary>
        public void ShowErrorMessage(string title, string message)
        {
            MNPopup popup = new MNPopup(title, message);
            popup.AddAction("OK", delegate { });
            popup.Show();
        }

        public void SetDuration(string duration)
        {
            _duration.text = duration;
        }

        public void SetProgress(float progress)
        {
            _previewProgress.fillAmount = progress;
        }

        /// <summary>
        /// Button.colors returns a ColorBlock struct copy, so it is edited and assigned back; the
        /// row image is tinted the same so both match.
        /// </summary>
        public void SetRowBackgroundDarker()
        {
            ColorBlock colorBlock = _rowButton.colors;
            colorBlock.normalColor = _rowBackgroundDarkerColor;
            _rowButton.colors = colorBlock;
            _rowImage.color = _rowBackgroundDarkerColor;
        }

        public void SetRowBackgroundLighter()
        {
            ColorBlock colorBlock = _rowButton.colors;
            colorBlock.normalColor = _rowBackgroundLighterColor;
            _rowButton.colors = colorBlock;
            _rowImage.color = _rowBackgroundLighterColor;
        }

        public void EnableHorizontalPadding()
        {
            ApplyPadding(_contentContainerRectTransform,
                _horizontalPaddingForDeviceWithNotch, _horizontalPaddingForDeviceWithNotch);
        }

        public void DisableHorizontalPadding()
        {
            ApplyPadding(_contentContainerRectTransform, 0, 0);
        }

        public void SetModel(Sheet.Sheet sheet, System.Action<string> callback)
        {
            Precondition.CheckNotNull(sheet);
            Precondition.CheckNotNull(callback);

            _presenter.SetModel(sheet, callback);
        }

        [UsedImplicitly]
        public void OnRowClicked()
        {
            _presenter.OnPlayClicked();
        }

        [UsedImplicitly]
        public void OnPreviewClicked()
        {
            _presenter.OnPreviewClicked();
        }

        public void SetListIndex(int listIndex)
        {
            _presenter.OnListIndexChanged(listIndex);
        }

        /// <summary>
        /// Stretches the rect across its parent horizontally and centres it vertically. With 60
        /// padding, height 176 and posY 0, offsetMin is (60, −88) and offsetMax is (−60, 88),
        /// giving a 176-high row inset by 60 on each side.
        /// </summary>
        private static void ApplyPadding(RectTransform rectTransform, float left, float right, float height = 176f, float posY = 0)
        {
            rectTransform.anchorMin = new Vector2(0f, 0.5f);
            rectTransform.anchorMax = new Vector2(1f, 0.5f);
            var offsetMin = new Vector2(left, posY - height / 2);
            rectTransform.offsetMin = offsetMin;
            Vector2 offsetMax = new Vector2(-right, offsetMin.y + height);
            rectTransform.offsetMax = offsetMax;
        }

        /// <summary>
        /// The notch flag is read once, when the presenter is first created, not on every enable.
        /// </summary>
        private FreeStyleCatalogueRowPresenter CreatePresenter()
        {
            PreviewManager previewManager = DrumsSceneGraph.GetPreviewManager();
            bool deviceWithNotch = ApplicationGraph.GetDeviceManager().IsIphoneWithNotch();
            return new FreeStyleCatalogueRowPresenter(this, previewManager, deviceWithNotch);
        }
    }
}
