/*
 * Shows the store screen for buying a subscription to one track and hands all of its logic to a
 * TrackStorePresenter. Awake builds the presenter from scene-level and application-level services,
 * and Start, OnDestroy, Show, HideScreen and the three button handlers each forward to it. The
 * presenter is given this object as its TrackStoreView, so the setters here are how it fills in
 * trial and price text, track title and style, the restore button, and the per-platform terms
 * containers. Because Awake runs before Start, the presenter exists before any forwarded call.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Devices;
using DrumsScripts.DrumsScene;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using JetBrains.Annotations;
using DrumsScripts.Screen;
using DrumsScripts.SubscriptionAbTest;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.TrackStore
{
	public class TrackStoreScreen : ScreenBehaviour, TrackStoreView
	{
		[SerializeField] private GameObject _restoreButton;
		
		[SerializeField] private GameObject _iOsTosContainer;
		[SerializeField] private GameObject _androidTosContainer;
		
		[SerializeField] private TMPro.TextMeshProUGUI _androidTosText;
		[SerializeField] private TMPro.TextMeshProUGUI _iosTosText;
		
		[SerializeField] private Text _purchaseButtonTrialText;
		[SerializeField] private Text _purchaseButtonPriceText;
		
		[SerializeField] private Text _trackTitle;
		[SerializeField] private Text _trackStyle;
		
		/// <summary>
		/// Created in Awake and then never replaced, so every forwarded call after Awake goes to
		/// the same presenter.
		/// </summary>
		private TrackStorePresenter _presenter;

		protected void Awake()
		{
			_presenter = CreatePresenter();
		}

		protected override void Start()
		{
			base.Start();
			_presenter.Start();
		}

		private void OnDestroy()
		{
			_presenter.Destroy();
		}

		public void Show(string trackId, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
		{
			// The presenter gets the track id before the base transition starts, so whatever it
			// sets for that track is not applied after the screen has begun to appear.
			_presenter.OnScreenShow(trackId);
			base.Show(orientation);
		}

		public void HideScreen()
		{
			// The presenter is told first and then the screen hides, so the presenter acts while
			// the screen is still visible.
			_presenter.OnScreenHide();
			Hide();
		}

		public void SetSubscriptionText(string trialText, string subscriptionPrice)
		{
			_purchaseButtonTrialText.text = trialText;
			_purchaseButtonPriceText.text = subscriptionPrice;
		}

		public void SetTrackInfos(string trackTitle, string trackStyle)
		{
			_trackTitle.text = trackTitle;
			_trackStyle.text = trackStyle;
		}

		public void SetRestoreVisibility(bool visible)
		{
			_restoreButton.SetActive(visible);
		}

		public void SetAndroidTosVisibility(bool visible)
		{
			_androidTosContainer.SetActive(visible);
		}
		
		public void SetIosTosVisibility(bool visible)
		{
			_iOsTosContainer.SetActive(visible);
		}

		public void SetIosTosText(string text)
		{
			_iosTosText.text = text;
		}

		public void SetAndroidTosText(string text)
		{
			_androidTosText.text = text;
		}

		/// <summary>
		/// Gives the presenter the screen state from the ScreenBehaviour base without handing it
		/// the behaviour itself.
		/// </summary>
		public Visibility GetScreenVisibility()
		{
			return GetVisibility();
		}

		/// <summary>
		/// UsedImplicitly marks these handlers as called from outside code, since nothing in this
		/// class calls them.
		/// </summary>
		[UsedImplicitly]
		public void OnBackButtonClicked()
		{
			_presenter.OnBackButtonClicked();
		}

		[UsedImplicitly]
		public void OnRestoreButtonClicked()
		{
			_presenter.OnRestoreButtonClicked();
		}

		[UsedImplicitly]
		public void OnPurchaseButtonClicked()
		{
			_presenter.OnPurchaseButtonClicked();
		}
		
		/// <summary>
		/// Scene-level services (in-app purchases, screens, global input) come from DrumsSceneGraph
		/// and application-level ones from ApplicationGraph, and all of them are passed to the
		/// presenter's constructor together with this view.
		/// </summary>
		private TrackStorePresenter CreatePresenter()
		{
			InAppManager inAppManager = DrumsSceneGraph.GetInAppManager();
			
			EventManager eventManager = ApplicationGraph.GetEventManager();
			LocalizationManager localizationManager = ApplicationGraph.GetLocalizationManager();
			DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();

			SubscriptionAbTestManager subscriptionAbTestManager = ApplicationGraph.GetSubscriptionAbTestManager();
			SheetManager sheetManager = ApplicationGraph.GetSheetManager();

			ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
			GlobalInputManager globalInputManager = DrumsSceneGraph.GetGlobalInputManager();

			return new TrackStorePresenter(
				this, inAppManager, eventManager,
				localizationManager, deviceManager, subscriptionAbTestManager, sheetManager, screenManager, globalInputManager);
		}
	}
}
