/*
 * Drives one catalogue row for a sheet. It fills the row view from the sheet's title, lock state,
 * best score, new badge and preview state, and turns play, train and preview taps into screen, ad
 * and preview calls. Enable subscribes to lock, preview and feature-discovery events and syncs at
 * once; Disable unsubscribes, and the two must alternate. SetModel can be called again to rebind
 * the row to another sheet, and every sync reads the current _model. Update only moves the preview
 * progress while this row's sheet is the one playing.
 */
using System;
using DrumsScripts.Ads;
using DrumsScripts.Common;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.i18n;
using DrumsScripts.NewSheets;
using DrumsScripts.Preview;
using DrumsScripts.Score;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.Training;
using BRAROTIA.Ads;
using UnityEngine;
using UnityEngine.Assertions;

namespace DrumsScripts.Catalogue
{
	public class CatalogueRowSheetPresenter
	{
		/// <summary>
		/// Passed to both LoadContent and DisplayContent, so the video displayed is the one that
		/// was loaded.
		/// </summary>
		private const string BackRewardVideoPlacementId = "DrumsBrarotiaRewardVideoPlacement";

		private readonly CatalogueRowSheetView _view;
		private readonly ScreenManager _screenManager;
		private readonly SheetManager _sheetManager;
		private readonly ScoreManager _scoreManager;
		private readonly PreviewManager _previewManager;
		private readonly FeatureDiscoveryManager _featureDiscoveryManager;
		private readonly ExternalAdsWrapper _externalAdsWrapper;
		private readonly InAppManager _inAppManager;
		private readonly SeenSheetManager _seenSheetManager;
		private readonly string _catalogueItemPlayString;
		private readonly string _catalogueItemPremiumString;
		private readonly bool _deviceWithNotch;
		private readonly Sprite _sheetDifficultyEasy;
		private readonly Sprite _sheetDifficultyMedium;
		private readonly Sprite _sheetDifficultyHard;
		private readonly Color _playButtonColor;
		private readonly Color _playButtonPremiumColor;
		private readonly Color _playButtonRewardColor;
		/// <summary>
		/// Stays -1 until OnListIndexChanged runs. SyncDimForeground treats -1 like any non-zero
		/// index, so the row dims before its position is known whenever the play discovery is
		/// pending.
		/// </summary>
		private int _listIndex = -1;
		private bool _enabled;
		/// <summary>
		/// Cached by SyncPreviewState and read by Update each frame, so Update does not query the
		/// preview manager for the sheet.
		/// </summary>
		private bool _isPlayingPreview;
		/// <summary>
		/// Null until SetModel. OnPlayClicked and OnTrainClicked check it, and the event-driven
		/// SyncAvailability skips while it is null.
		/// </summary>
		private Sheet.Sheet _model;

		public CatalogueRowSheetPresenter(
			CatalogueRowSheetView view,
			ScreenManager screenManager,
			SheetManager sheetManager,
			ScoreManager scoreManager,
			PreviewManager previewManager,
			FeatureDiscoveryManager featureDiscoveryManager,
			ExternalAdsWrapper externalAdsWrapper,
			InAppManager inAppManager,
			SeenSheetManager seenSheetManager,
			LocalizationManager localizationManager,
			bool deviceWithNotch,
			Sprite sheetDifficultyEasy,
			Sprite sheetDifficultyMedium,
			Sprite sheetDifficultyHard,
			Color playButtonColor,
			Color playButtonPremiumColor,
			Color playButtonRewardColor)
		{
			Precondition.CheckNotNull(view);
			Precondition.CheckNotNull(screenManager);
			Precondition.CheckNotNull(sheetManager);
			Precondition.CheckNotNull(scoreManager);
			Precondition.CheckNotNull(previewManager);
			Precondition.CheckNotNull(featureDiscoveryManager);
			Precondition.CheckNotNull(externalAdsWrapper);
			Precondition.CheckNotNull(inAppManager);
			Precondition.CheckNotNull(seenSheetManager);
			Precondition.CheckNotNull(localizationManager);
			Precondition.CheckNotNull(sheetDifficultyEasy);
			Precondition.CheckNotNull(sheetDifficultyMedium);
			Precondition.CheckNotNull(sheetDifficultyHard);
			Precondition.CheckNotNull(playButtonColor);
			Precondition.CheckNotNull(playButtonPremiumColor);
			Precondition.CheckNotNull(playButtonRewardColor);

			_view = view;
			_screenManager = screenManager;
			_sheetManager = sheetManager;
			_scoreManager = scoreManager;
			_previewManager = previewManager;
			_featureDiscoveryManager = featureDiscoveryManager;
			_externalAdsWrapper = externalAdsWrapper;
			_inAppManager = inAppManager;
			_seenSheetManager = seenSheetManager;
			// The labels are looked up once here and reused by every availability sync for the
			// presenter's lifetime.
			_catalogueItemPlayString = localizationManager.GetLocalizedValue("catalogue_item_play");
			_catalogueItemPremiumString = localizationManager.GetLocalizedValue("catalogue_item_premium");
			_deviceWithNotch = deviceWithNotch;
			_enabled = false;
			_sheetDifficultyEasy = sheetDifficultyEasy;
			_sheetDifficultyMedium = sheetDifficultyMedium;
			_sheetDifficultyHard = sheetDifficultyHard;
			_playButtonColor = playButtonColor;
			_playButtonPremiumColor = playButtonPremiumColor;
			_playButtonRewardColor = playButtonRewardColor;
		}

		/// <summary>
		/// Each subscription comes before its initial sync, so a change that lands between reading
		/// the state and listening is still handled. Calling Enable twice without Disable throws.
		/// </summary>
		public void Enable()
		{
			if (_enabled)
			{
				throw new InvalidOperationException("Presenter already enabled.");
			}
			_enabled = true;

			_sheetManager.SheetLockStatesChangedEvent += SheetManagerOnSheetLockStatesChangedEvent;
			SyncAvailability();

			_previewManager.SheetInPreviewChanged += PreviewManagerOnSheetInPreviewChanged;
			_previewManager.PreviewPlayingStateChanged += PreviewPlayingStateChanged;
			SyncPreviewState();

			_featureDiscoveryManager.DiscoveryStateChangeEvent += FeatureDiscoveryManagerOnDiscoveryStateChangeEvent;
			SyncDimForeground();

			// The notch flag is fixed at construction, so the padding is applied once per enable
			// rather than on every model change.
			if (_deviceWithNotch)
			{
				_view.EnableHorizontalPadding();
			}
			else
			{
				_view.DisableHorizontalPadding();
			}
		}

		/// <summary>
		/// Only removes the handlers. The view keeps whatever it last showed, and a second Disable
		/// throws.
		/// </summary>
		public void Disable()
		{
			if (!_enabled)
			{
				throw new InvalidOperationException("Presenter already disabled.");
			}
			_enabled = false;

			_sheetManager.SheetLockStatesChangedEvent -= SheetManagerOnSheetLockStatesChangedEvent;
			_previewManager.SheetInPreviewChanged -= PreviewManagerOnSheetInPreviewChanged;
			_previewManager.PreviewPlayingStateChanged -= PreviewPlayingStateChanged;
			_featureDiscoveryManager.DiscoveryStateChangeEvent -= FeatureDiscoveryManagerOnDiscoveryStateChangeEvent;
		}

		/// <summary>
		/// Called each frame from the view's Update. Progress is current time over total time: 7.5
		/// s into a 30 s preview gives 0.25. A total within 0.001 of zero throws instead of being
		/// divided by.
		/// </summary>
		public void Update()
		{
			if (!_isPlayingPreview)
			{
				return;
			}

			var previewTotalTime = (float) _previewManager.GetPreviewTotalTime();
			if (UnityEngine.Assertions.Comparers.FloatComparer.AreEqual(previewTotalTime, 0f, 0.001f))
			{
				throw new Exception("Total time should not be null");
			}
			_view.SetProgress((float) _previewManager.GetPreviewCurrentTime() / previewTotalTime);
		}

		/// <summary>
		/// Rebinds the row and refreshes every model-dependent part of the view. The sheet must not
		/// be null, because its getters are called directly.
		/// </summary>
		public void SetModel(Sheet.Sheet sheet)
		{
			_model = sheet;

			var title = sheet.GetTitle();
			_view.SetTitle(title);

			_view.SetSubtitle(sheet.GetSubtitle());

			var isUnlocked = _sheetManager.IsSheetUnlocked(sheet);
			var sheetType = sheet.GetSheetType();
			SyncAvailability(sheetType, isUnlocked);

			SyncScore(sheet);
			_view.SetNewBadgeVisibility(_seenSheetManager.IsSheetNew(sheet.GetId()));

			// update play button if play feature discovery hasn't been completed and we are on the seek sheet.
			var shouldHighlightPlayButtonForSheet =
				_featureDiscoveryManager.GetDiscoveryState(Feature.CataloguePlayMusic) == DiscoveryState.ToDiscover &&
				sheet.GetId() == FeatureConstants.CataloguePlayMusicTrackId;
			_view.HighlightPlayButton(shouldHighlightPlayButtonForSheet);

			// Re-evaluated because the row may now show the sheet that is in preview, or may have
			// stopped showing it.
			SyncPreviewState();
		}

		/// <summary>
		/// Stops any preview first, then picks a path from the sheet type and subscription alone.
		/// An unsubscribed user on a rewarded sheet must watch a reward video, and one on a VIP
		/// sheet gets the track store. Every other case, including any sheet for a subscriber, goes
		/// straight to difficulty selection.
		/// </summary>
		public void OnPlayClicked()
		{
			Precondition.CheckNotNull(_model);

			_previewManager.StopPreview();

			var sheetType = _model.GetSheetType();
			var isSubscribe = _inAppManager.IsSubscribe();
			var isRewardSheet = sheetType == SheetType.Rewarded;
			var isVipSHeet = sheetType == SheetType.Vip;
			if (isRewardSheet && !isSubscribe)
			{
				// Checked before the loader is shown, so an offline tap only shows the error
				// popup.
				var isInternetReachable = Application.internetReachability != NetworkReachability.NotReachable;
				if (!isInternetReachable)
				{
					_view.ShowErrorMessage("No internet connection", "Please check your connection and try again.");
					return;
				}

				// Expected sequence : Load reward sheet:
				//	- load reward video --> 
				//	- watch reward video and get reward --> 
				//	- open difficulty selection screen -->
				//	- select a difficulty --> 
				//	- GameScreen
				_screenManager.ShowLoaderScreen(ScreenTransitionOrientation.None);
				_externalAdsWrapper.LoadContent(
					PlacementType.RewardVideo,
					BackRewardVideoPlacementId,
					 interactionState =>
					{
						// Each state other than Loaded ends the flow by removing the loader.
						// SDKNotInitialized also shows an error popup, and an unlisted state
						// throws.
						switch (interactionState)
						{
							case PlacementLoadingState.NotLoaded:
							case PlacementLoadingState.Failure:
							case PlacementLoadingState.Expired:
							case PlacementLoadingState.Loading:
								_screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);
								break;
							case PlacementLoadingState.Loaded:
								_externalAdsWrapper.DisplayContent(
									PlacementType.RewardVideo,
									BackRewardVideoPlacementId,
									placementResult =>
									{
									},
									placementInteractionState =>
									{
										// The loader is removed whatever the outcome, but only
										// Rewarded continues to difficulty selection. Any other
										// interaction state leaves the user on the catalogue.
										_screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);

										if (placementInteractionState != PlacementInteractionState.Rewarded)
										{
											return;
										}

										var shouldShowDrumFirstScreen = _featureDiscoveryManager.GetDiscoveryState(Feature.FinishTutoLesson) == DiscoveryState.ToDiscover;
										// Tutorial mode is chosen while the FinishTutoLesson
										// discovery is still ToDiscover, otherwise NormalGame. The
										// direct path below uses the same rule.
										LaunchDifficultySelection(_model, shouldShowDrumFirstScreen ?  GameMode.Tutorial : GameMode.NormalGame);
									});
								break;
							case PlacementLoadingState.SDKNotInitialized:
								_screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);
								_view.ShowErrorMessage("An Error occured", "Please try again later");
								break;
							default:
								throw new ArgumentOutOfRangeException(nameof(interactionState), interactionState, null);
						}
					},
					false);
			}
			else if (isVipSHeet && !isSubscribe)
			{
				_screenManager.ShowTrackStoreScreen(_model.GetId(), ScreenTransitionOrientation.Bottom);
			}
			else
			{
				var shouldShowDrumFirstScreen = _featureDiscoveryManager.GetDiscoveryState(Feature.FinishTutoLesson) == DiscoveryState.ToDiscover;
				LaunchDifficultySelection(_model, shouldShowDrumFirstScreen ?  GameMode.Tutorial : GameMode.NormalGame);
			}
		}

		public void OnTrainClicked()
		{
			Precondition.CheckNotNull(_model);

			// Training always starts on Easy and bypasses the difficulty screen, the ad and the
			// store check.
			_screenManager.ShowDrumsScreen(_model, SheetDifficulty.Easy, GameMode.Training, ScreenTransitionOrientation.Bottom);
		}

		/// <summary>
		/// Even indices get the darker background and odd ones the lighter: 0 darker, 1 lighter, 2
		/// darker. The dim overlay is re-evaluated because it depends on whether the index is 0.
		/// </summary>
		public void OnListIndexChanged(int listIndex)
		{
			_listIndex = listIndex;

			// Update alternate background colors
			if (listIndex % 2 == 0)
			{
				_view.SetRowBackgroundDarker();
			}
			else
			{
				_view.SetRowBackgroundLighter();
			}

			SyncDimForeground();
		}

		/// <summary>
		/// Uses the sheet carried by the event rather than asking the manager again.
		/// </summary>
		private void PreviewManagerOnSheetInPreviewChanged(Sheet.Sheet sheet)
		{
			SyncPreviewState(sheet);
		}

		private void SheetManagerOnSheetLockStatesChangedEvent()
		{
			SyncAvailability();
		}

		/// <summary>
		/// The flag is ignored, because SyncPreviewState reads IsPlaying itself.
		/// </summary>
		private void PreviewPlayingStateChanged(bool isPlaying)
		{
			SyncPreviewState();
		}

		/// <summary>
		/// Event-driven variant. It returns early when there is no model, since the lock event can
		/// arrive before SetModel.
		/// </summary>
		private void SyncAvailability()
		{
			if (_model == null)
			{
				return;
			}

			var sheetType = _model.GetSheetType();
			var isUnlocked = _sheetManager.IsSheetUnlocked(_model);
			SyncAvailability(sheetType, isUnlocked);
		}

		/// <summary>
		/// An unlocked sheet always looks playable, whatever its type. For a locked sheet: Free
		/// still shows the play label; Rewarded shows the premium object with the reward colour and
		/// no text; Vip uses the premium colour and label without the premium object; any other
		/// type throws.
		/// </summary>
		private void SyncAvailability(SheetType sheetType, bool isUnlocked)
		{
			if (isUnlocked)
			{
				_view.SetPremiumVisibility(false);
				_view.SetPlayButtonColor(_playButtonColor);
				_view.SetPlayButtonText(_catalogueItemPlayString);
			}
			else
			{
				switch (sheetType)
				{
					case SheetType.Free:
						_view.SetPremiumVisibility(false);
						_view.SetPlayButtonColor(_playButtonColor);
						_view.SetPlayButtonText(_catalogueItemPlayString);
						break;
					case SheetType.Rewarded:
						_view.SetPremiumVisibility(true);
						_view.SetPlayButtonColor(_playButtonRewardColor);
						_view.SetPlayButtonText(string.Empty);
						break;
					case SheetType.Vip:
						_view.SetPremiumVisibility(false);
						_view.SetPlayButtonColor(_playButtonPremiumColor);
						_view.SetPlayButtonText(_catalogueItemPremiumString);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Shows stars for the hardest difficulty with a positive best score, checking Hard, then
		/// Medium, then Easy. For example, Hard 0 and Medium 5200 uses Medium and the medium
		/// sprite. Easy is computed even when its best score is not positive, and a negative star
		/// count hides the stars.
		/// </summary>
		private void SyncScore(Sheet.Sheet sheet)
		{
			var sheetIdentifier = sheet.GetId();

			// Get the best score on hard, medium & easy for the current sheet
			var bestScoreHard  = _scoreManager.GetBestScoreForSheetId(sheetIdentifier, SheetDifficulty.Hard);
			if (bestScoreHard > 0)
			{
				var computedStars = _scoreManager.ComputeStarsForSheetAndScore(sheet, SheetDifficulty.Hard, bestScoreHard);
				if (computedStars >= 0)
				{
					_view.DisplayStars(computedStars);
					_view.SetStarsSprite(_sheetDifficultyHard);
				}
				else
				{
					_view.HideStars();
				}
				return;
			}

			var bestScoreMedium  = _scoreManager.GetBestScoreForSheetId(sheetIdentifier, SheetDifficulty.Medium);
			if (bestScoreMedium > 0)
			{
				var computedStars = _scoreManager.ComputeStarsForSheetAndScore(sheet, SheetDifficulty.Medium, bestScoreMedium);
				if (computedStars >= 0)
				{
					_view.DisplayStars(computedStars);
					_view.SetStarsSprite(_sheetDifficultyMedium);
				}
				else
				{
					_view.HideStars();
				}
				return;
			}
			var bestScoreEasy  = _scoreManager.GetBestScoreForSheetId(sheetIdentifier, SheetDifficulty.Easy);
			var easyComputedStars = _scoreManager.ComputeStarsForSheetAndScore(sheet, SheetDifficulty.Easy, bestScoreEasy);
			if (easyComputedStars >= 0)
			{
				_view.DisplayStars(easyComputedStars);
				_view.SetStarsSprite(_sheetDifficultyEasy);
			}
			else
			{
				_view.HideStars();
			}
		}

		/// <summary>
		/// Toggles the preview: it starts this row's sheet when another sheet or none is in
		/// preview, and otherwise stops it. The indicator is updated afterwards through the preview
		/// manager's events, not here.
		/// </summary>
		public void OnPreviewClicked()
		{
			var currentSheetInPreview = _previewManager.GetSheetInPreview();
			if (currentSheetInPreview != _model)
			{
				_previewManager.StartPreview(_model);
			}
			else
			{
				_previewManager.StopPreview(_model);
			}
		}

		private void SyncPreviewState()
		{
			var currentSheetInPreview = _previewManager.GetSheetInPreview();
			SyncPreviewState(currentSheetInPreview);
		}

		/// <summary>
		/// True only when the sheet in preview is this row's model and the manager reports playing.
		/// A sheet that is in preview but not playing shows as not playing, and Update then stops
		/// moving the progress.
		/// </summary>
		private void SyncPreviewState(Sheet.Sheet currentSheetInPreview)
		{
			_isPlayingPreview = currentSheetInPreview != null && currentSheetInPreview == _model &&
			                    _previewManager.IsPlaying();
			_view.SetPreviewIndicator(_isPlayingPreview);
		}

		/// <summary>
		/// Reached only on the paths that open difficulty selection. The new badge, the play
		/// highlight and the play discovery are therefore cleared only once the user gets past any
		/// reward video.
		/// </summary>
		private void LaunchDifficultySelection(Sheet.Sheet sheet, GameMode gameMode)
		{
			_screenManager.ShowDifficultySelectionScreen(sheet, gameMode, ScreenTransitionOrientation.Bottom);

			// cancel "play" feature discovery
			_view.HighlightPlayButton(false);
			_seenSheetManager.MarkSheetAsSeen(_model.GetId());
			_view.SetNewBadgeVisibility(false);
			_featureDiscoveryManager.MarkFeatureAsDiscovered(Feature.CataloguePlayMusic);
		}

		/// <summary>
		/// Only the CataloguePlayMusic feature affects this row's dimming.
		/// </summary>
		private void FeatureDiscoveryManagerOnDiscoveryStateChangeEvent(Feature feature, DiscoveryState state)
		{
			if (feature != Feature.CataloguePlayMusic)
			{
				// we are not concerned	
				return;
			}
			SyncDimForeground();
		}

		/// <summary>
		/// While the play feature is still ToDiscover, every row except index 0 is dimmed,
		/// including a row whose index is still -1. Any other discovery state removes the dim from
		/// all rows.
		/// </summary>
		private void SyncDimForeground()
		{
			var playFeatureState = _featureDiscoveryManager.GetDiscoveryState(Feature.CataloguePlayMusic);
			var shouldDiscoverPlayFeature = playFeatureState == DiscoveryState.ToDiscover;
			if (shouldDiscoverPlayFeature && _listIndex != 0)
			{
				_view.EnableDimForeground();
			}
			else
			{
				_view.DisableDimForeground();
			}
		}
	}
}
