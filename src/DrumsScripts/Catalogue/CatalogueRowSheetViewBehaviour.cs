/*
 * Unity component for one catalogue table row. It holds the serialized UI references and turns the
 * presenter's view calls into changes on texts, images, stars, the animator and layout. OnEnable
 * lazily creates a single presenter from the scene and application graphs and enables it, and
 * OnDisable disables it. Update, SetModel, SetListIndex and the click handlers all forward to that
 * presenter, so they need OnEnable to have run at least once. Awake only checks that the
 * serialized references are assigned.
 */
using System.Collections.Generic;
using DrumsScripts.Ads;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Common.TableView;
using DrumsScripts.DrumsScene;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.NewSheets;
using DrumsScripts.Preview;
using DrumsScripts.Score;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DrumsScripts.Catalogue
{
	public class CatalogueRowSheetViewBehaviour : MonoBehaviour, ITableViewCell, CatalogueRowSheetView
	{
		/// <summary>
		/// Default inset applied on each side, copied into the serialized field below, where the
		/// inspector can override it.
		/// </summary>
		private const float DefaultHorizontalPaddingForDeviceWithNotch = 60f;

		#region Unity Editor properties

		[Header("Colors")]
		[SerializeField]
		private Color _rowBackgroundLighterColor = DefaultBackgroundLighterColor;
		[SerializeField]
		private Color _rowBackgroundDarkerColor = DefaultBackgroundDarkerColor;
		[SerializeField]
		private Color _playButtonColor = DefaultPlayButtonColor;
		[SerializeField]
		private Color _playButtonPremiumColor = DefaultPlayButtonPremiumColor;
		[SerializeField]
		private Color _playButtonRewardColor = DefaultPlayButtonRewardColor;

		[Header("Ui Elements")]
		[SerializeField]
		private Text _title;
		[SerializeField]
		private Text _subtitle;
		[SerializeField]
		private GameObject _premiumGameObject;
		[SerializeField]
		private List<Image> _stars;
		[SerializeField]
		private Sprite _inPreviewIndicator;
		[SerializeField]
		private Sprite _notInPreviewIndicator;
		[SerializeField]
		private Animator _playFirstXpAnimator;
		[SerializeField]
		private Sprite _starEasySprite;
		[SerializeField]
		private Sprite _starMediumSprite;
		[SerializeField]
		private Sprite _starHardSprite;
		[SerializeField]
		private GameObject _starsContainer;
		[SerializeField]
		private GameObject _emptyStarsContainer;
		[SerializeField]
		private Image _previewProgress;
		public Image InternalPreviewImage;
		[SerializeField]
		private GameObject _badgeNewVisibility;
		[SerializeField]
		private Button _rowButton;
		[SerializeField]
		private Image _rowImage;
		[SerializeField]
		private Image _playButtonImage;
		[SerializeField]
		private Text _playButtonText;
		[SerializeField]
		private RectTransform _contentContainerRectTransform;
		[SerializeField]
		private GameObject _dimForegroundGameObject;

		[Header("Horizontal padding for notches")]
		[SerializeField]
		private float _horizontalPaddingForDeviceWithNotch = DefaultHorizontalPaddingForDeviceWithNotch;

		// Animations
		private static readonly int PlayButtonHighlightAnimation = Animator.StringToHash("Highlight");
		private static readonly int PlayButtonIdleAnimation = Animator.StringToHash("Idle");

		#endregion

		#region Static properties

		/// <summary>
		/// Initial values for the serialized colour fields above. Values saved with the component
		/// replace them when it is loaded.
		/// </summary>
		private static readonly Color DefaultBackgroundLighterColor = Color.white;
		private static readonly Color DefaultBackgroundDarkerColor = new Color(0.97f, 0.97f, 0.97f);
		private static readonly Color DefaultPlayButtonColor = new Color(0.04f, 0.74f, 0.34f);
		private static readonly Color DefaultPlayButtonPremiumColor = new Color(0.99f, 0.75f, 0f);
		private static readonly Color DefaultPlayButtonRewardColor = new Color(1f, 0.51f, 0f);

		#endregion
        
		/// <summary>
		/// Created on the first OnEnable and kept across later disable and enable cycles.
		/// </summary>
		private CatalogueRowSheetPresenter _presenter;
        
		/// <summary>
		/// Returned by GetCellIndex for the table view. FormerlySerializedAs keeps data saved under
		/// the old field name.
		/// </summary>
		[FormerlySerializedAs("cellIndex")]
		[HideInInspector]
		public int CellIndex;

		/// <summary>
		/// Runs before OnEnable, so the references are checked before the presenter is built and
		/// begins calling view methods.
		/// </summary>
		private void Awake()
		{
			Precondition.CheckNotNull(_title);
			Precondition.CheckNotNull(_subtitle);
			Precondition.CheckNotNull(_premiumGameObject);
			Precondition.CheckNotNull(_stars);
			Precondition.CheckNotNull(_inPreviewIndicator);
			Precondition.CheckNotNull(_notInPreviewIndicator);
			Precondition.CheckNotNull(_playFirstXpAnimator);
			Precondition.CheckNotNull(_starEasySprite);
			Precondition.CheckNotNull(_starMediumSprite);
			Precondition.CheckNotNull(_starHardSprite);
			Precondition.CheckNotNull(_starsContainer);
			Precondition.CheckNotNull(_emptyStarsContainer);
			Precondition.CheckNotNull(_previewProgress);
			Precondition.CheckNotNull(_badgeNewVisibility);
			Precondition.CheckNotNull(_rowButton);
			Precondition.CheckNotNull(_rowImage);
			Precondition.CheckNotNull(_rowBackgroundLighterColor);
			Precondition.CheckNotNull(_rowBackgroundDarkerColor);
			Precondition.CheckNotNull(_playButtonColor);
			Precondition.CheckNotNull(_playButtonPremiumColor);
			Precondition.CheckNotNull(_playButtonRewardColor);
			Precondition.CheckNotNull(_playButtonImage);
			Precondition.CheckNotNull(_playButtonText);
			Precondition.CheckNotNull(_contentContainerRectTransform);
			Precondition.CheckNotNull(_dimForegroundGameObject);
		}

		/// <summary>
		/// The presenter is built only once and reused on re-enable. Its Enable throws if it was
		/// not disabled in between, and Unity's pairing of OnEnable with OnDisable keeps the two
		/// alternating.
		/// </summary>
		private void OnEnable()
		{
			if (_presenter == null)
			{
				_presenter = CreatePresenter();
			}
			_presenter.Enable();
		}

		public int GetCellIndex()
		{
			return CellIndex;
		}

		/// <summary>
		/// Nothing is reset here. The presenter's SetModel rewrites every model-dependent part of
		/// the row.
		/// </summary>
		public void prepareForReuse()
		{
		}

		private void OnDisable()
		{
			_presenter.Disable();
		}

		private void Update()
		{
			_presenter.Update();
		}

		public void SetModel(Sheet.Sheet sheet)
		{
			_presenter.SetModel(sheet);
		}

		public void SetTitle(string title)
		{
			_title.text = title;
		}

		public void SetSubtitle(string subtitle)
		{
			_subtitle.text = subtitle;
		}

		public void SetPremiumVisibility(bool visible)
		{
			_premiumGameObject.gameObject.SetActive(visible);
		}

		public void SetPlayButtonColor(Color color)
		{
			_playButtonImage.color = color;
		}

		public void SetPlayButtonText(string text)
		{
			_playButtonText.text = text;
		}

		/// <summary>
		/// Spreads the value over three images as fill amounts, filling earlier stars fully first.
		/// For example, 0.6 gives 0.6, 0, 0; 1.5 gives 1, 0.5, 0; and 2.4 gives 1, 1, 0.4.
		/// </summary>
		public void DisplayStars(float stars)
		{
			if (stars < 1.0f)
			{
				_stars[0].fillAmount = stars;
				_stars[1].fillAmount = 0f;
				_stars[2].fillAmount = 0f;
			}
			else
			{
				_stars[0].fillAmount = 1f;
				if (stars < 2f)
				{
					_stars[1].fillAmount = stars - 1.0f;
					_stars[2].fillAmount = 0f;
				}
				else
				{
					_stars[1].fillAmount = 1f;
					_stars[2].fillAmount = stars - 2f;
				}
			}
		}

		/// <summary>
		/// Swaps the preview icon and shows the progress image only while playing. The presenter
		/// sets its fill each frame through SetProgress.
		/// </summary>
		public void SetPreviewIndicator(bool playing)
		{
			InternalPreviewImage.sprite = playing ? _inPreviewIndicator : _notInPreviewIndicator;
			_previewProgress.gameObject.SetActive(playing);
		}

		public void SetProgress(float progress)
		{
			_previewProgress.fillAmount = progress;
		}

		public void HighlightPlayButton(bool shouldHighlight)
		{
			// use active to avoid warning about being disabled
			if (_playFirstXpAnimator.gameObject.active)
			{
				_playFirstXpAnimator.Play(shouldHighlight ? PlayButtonHighlightAnimation : PlayButtonIdleAnimation);
			}
		}

		/// <summary>
		/// Turns back on both the filled and empty star containers, which HideStars turns off, and
		/// gives all three stars the difficulty sprite.
		/// </summary>
		public void SetStarsSprite(Sprite starsSprite)
		{
			_starsContainer.SetActive(true);
			_emptyStarsContainer.SetActive(true);
			_stars[0].sprite = starsSprite;
			_stars[1].sprite = starsSprite;
			_stars[2].sprite = starsSprite;
		}

		public void HideStars()
		{
			_starsContainer.SetActive(false);
			_emptyStarsContainer.SetActive(false);
		}

		/// <summary>
		/// Shows a popup with a single OK action whose callback is empty.
		/// </summary>
		public void ShowErrorMessage(string title, string message)
		{
			var popup = new MNPopup(title, message);
			popup.AddAction("OK", () => { });
			popup.Show();
		}

		public void SetNewBadgeVisibility(bool visible)
		{
			_badgeNewVisibility.SetActive(visible);
		}


		/// <summary>
		/// ColorBlock is a struct, so it is copied, changed and assigned back. The row image gets
		/// the same colour as the button's normal state.
		/// </summary>
		public void SetRowBackgroundDarker()
		{
			var colors = _rowButton.colors;
			colors.normalColor = _rowBackgroundDarkerColor;
			_rowButton.colors = colors;
			_rowImage.color = _rowBackgroundDarkerColor;
		}

		public void SetRowBackgroundLighter()
		{
			var colors = _rowButton.colors;
			colors.normalColor = _rowBackgroundLighterColor;
			_rowButton.colors = colors;
			_rowImage.color = _rowBackgroundLighterColor;
		}

		public void EnableHorizontalPadding()
		{
			ApplyPadding(_contentContainerRectTransform,
				_horizontalPaddingForDeviceWithNotch,
				_horizontalPaddingForDeviceWithNotch);
		}

		public void DisableHorizontalPadding()
		{
			ApplyPadding(_contentContainerRectTransform, 0f, 0f);
		}

		/// <summary>
		/// Stretches the rect across the parent's width at its vertical centre, inset by left and
		/// right, with a fixed height centred on posY. With left = right = 60 and the defaults,
		/// offsetMin is (60, -88) and offsetMax is (-60, 88), a band 176 high inset 60 on each
		/// side.
		/// </summary>
		private static void ApplyPadding(RectTransform rectTransform, float left, float right, float height = 176f, float posY = 0f)
		{
			rectTransform.anchorMin = new Vector2(0f, 0.5f);
			rectTransform.anchorMax = new Vector2(1f, 0.5f);
			var bottomLeftCorner = new Vector2(left, posY - height / 2f);
			rectTransform.offsetMin = bottomLeftCorner;
			var topRightCorner = new Vector2(-right, bottomLeftCorner.y + height);
			rectTransform.offsetMax = topRightCorner;
		} 

		/// <summary>
		/// Resolves the managers from DrumsSceneGraph and ApplicationGraph and reads the notch flag
		/// once. It hands the serialized sprites and colours to the presenter, which decides which
		/// of them to show.
		/// </summary>
		private CatalogueRowSheetPresenter CreatePresenter()
		{
			var screenManager = DrumsSceneGraph.GetScreenManager();
			var sheetManager = ApplicationGraph.GetSheetManager();
			var scoreManager = ApplicationGraph.GetScoreManager();
			var previewManager = DrumsSceneGraph.GetPreviewManager();
			var featureDiscoveryManager = DrumsSceneGraph.GetFeatureDiscoveryManager();
			var externalAdsWrapper = DrumsSceneGraph.GetExternalAdsWrapper();
			var inAppManager = DrumsSceneGraph.GetInAppManager();
			var seenSheetManager = ApplicationGraph.GetSeenSheetManager();
			var localizationManager = ApplicationGraph.GetLocalizationManager();
			var deviceWithNotch = ApplicationGraph.GetDeviceManager().IsIphoneWithNotch();
			return new CatalogueRowSheetPresenter(this,
				screenManager,
				sheetManager,
				scoreManager,
				previewManager,
				featureDiscoveryManager,
				externalAdsWrapper,
				inAppManager,
				seenSheetManager,
				localizationManager,
				deviceWithNotch,
				_starEasySprite,
				_starMediumSprite,
				_starHardSprite,
				_playButtonColor,
				_playButtonPremiumColor,
				_playButtonRewardColor);
		}

		public void EnableDimForeground()
		{
			_dimForegroundGameObject.SetActive(true);
		}

		public void DisableDimForeground()
		{
			_dimForegroundGameObject.SetActive(false);
		}

		/// <summary>
		/// Forwards the row's position; the presenter decides the background alternation and the
		/// dimming from it.
		/// </summary>
		public void SetListIndex(int listIndex)
		{
			_presenter.OnListIndexChanged(listIndex);
		}
        
		/// <summary>
		/// These click handlers have no callers in code; UsedImplicitly keeps the IDE from flagging
		/// them as unused. Each only forwards to the presenter.
		/// </summary>
		[UsedImplicitly]
		public void OnPlayClicked()
		{
			_presenter.OnPlayClicked();
		}
        
		[UsedImplicitly]
		public void OnTrainClicked()
		{
			_presenter.OnTrainClicked();
		}

		[UsedImplicitly]
		public void OnPreviewClicked()
		{
			_presenter.OnPreviewClicked();
		}
	}
}
