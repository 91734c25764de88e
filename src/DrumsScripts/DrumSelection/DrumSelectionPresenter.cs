/*
 * Drives the drum selection screen through the DrumSelectionView interface and keeps the list in
 * step with the sample, unlock, in-app and quality managers. Start subscribes to their change
 * events, fills the view, sets the background for the current quality and picks list inertia by
 * runtime. OnDestroy removes those subscriptions and the back-press listener. OnShow and OnHiden
 * add and remove the blur, and OnShow also registers for back presses. Item clicks go to the
 * nested PackClickHandler, which selects an unlocked pack, requests a reward for a locked Rewarded
 * pack, or opens the store.
 */
using System;
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.DrumsScene;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.Reward;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using DrumsScripts.UnlockSamplePack;
using DrumsScripts.Devices;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Quality;

namespace DrumsScripts.DrumSelection
{
	public class DrumSelectionPresenter : OnBackPressedListener
	{
		private readonly DrumSelectionView _view;
		private readonly ScreenManager _screenManager;
		private readonly SampleManager _sampleManager;
		private readonly InAppManager _inAppManager;
		private readonly BlurManager _blurManager;
		private readonly QualityManager _qualityManager;
		private readonly DeviceManager _deviceManager;
		private readonly GlobalInputManager _globalInputManager;
		private readonly UnlockSamplePackManager _unlockSamplePackManager;
		private readonly RewardManager _rewardManager;
		private readonly EventManager _eventManager;

		public DrumSelectionPresenter(DrumSelectionView view,
			ScreenManager screenManager,
			SampleManager sampleManager,
			InAppManager inAppManager,
			BlurManager blurManager,
			QualityManager qualityManager,
			DeviceManager deviceManager,
			GlobalInputManager globalInputManager,
			UnlockSamplePackManager unlockSamplePackManager,
			RewardManager rewardManager,
			EventManager eventManager)
		{
			Precondition.CheckNotNull(view);
			Precondition.CheckNotNull(screenManager);
			Precondition.CheckNotNull(sampleManager);
			Precondition.CheckNotNull(inAppManager);
			Precondition.CheckNotNull(blurManager);
			Precondition.CheckNotNull(qualityManager);
			Precondition.CheckNotNull(deviceManager);
			Precondition.CheckNotNull(globalInputManager);
			Precondition.CheckNotNull(unlockSamplePackManager);
			Precondition.CheckNotNull(rewardManager);
			Precondition.CheckNotNull(eventManager);

			_view = view;
			_screenManager = screenManager;
			_sampleManager = sampleManager;
			_inAppManager = inAppManager;
			_blurManager = blurManager;
			_qualityManager = qualityManager;
			_deviceManager = deviceManager;
			_globalInputManager = globalInputManager;
			_unlockSamplePackManager = unlockSamplePackManager;
			_rewardManager = rewardManager;
			_eventManager = eventManager;
		}

		/// <summary>
		/// A return of true marks the back press as handled. While Showing or Shown it quits to the
		/// freestyle screen, while Hiding it swallows the press so a hide already in progress is
		/// not repeated, and once Hidden it returns false.
		/// </summary>
		public bool OnBackPressed()
		{
			switch (_view.GetScreenVisibility())
			{
				case ScreenBehaviour.Visibility.Showing:
					{
						Quit();
						return true;
					}
				case ScreenBehaviour.Visibility.Shown:
					{
						Quit();
						return true;
					}
				case ScreenBehaviour.Visibility.Hiding:
					{
						return true;
					}
				case ScreenBehaviour.Visibility.Hidden:
					{
						return false;
					}
				default:
					// Any visibility value other than the four listed throws.
					throw new ArgumentOutOfRangeException();
			}
		}

		public void Start()
		{
			// The freestyle-pack and unlock handlers are subscribed before DisplayDrumPacks fills
			// the list, and OnDestroy removes every handler added here.
			_sampleManager.FreeStyleSamplePackChangedEvent += FreeStyleSampleManagerOnFreeStyleSamplePackChangedEvent;
			_unlockSamplePackManager.OnSamplePackIdStateChanged += SamplePackUnlockStateChanged;
			DisplayDrumPacks();
			_inAppManager.OnInAppsUnlockedDelegate += OnInAppUnlocked;
			_qualityManager.QualityChangedEvent += QualityManagerOnQualityChangedEvent;
			// Sets the background once here so it matches the quality before any
			// QualityChangedEvent arrives.
			SyncBackgroundVisibility();
			// Inertia is turned off only when running in the Editor; every other runtime type
			// turns it on.
			if (_deviceManager.GetRuntimeType() == RuntimeType.Editor)
			{
				_view.DisableListInertia();
			}
			else
			{
				_view.EnableListInertia();
			}
		}

		private void SamplePackUnlockStateChanged(SamplePackId samplePackId)
		{
			// Asks the unlock manager for the pack's current state instead of taking a value from
			// the event.
			_view.ChangeSamplePackAvailabilityStatus(samplePackId, _unlockSamplePackManager.IsSamplePackUnlocked(samplePackId));
		}

		public void OnDestroy()
		{
			_sampleManager.FreeStyleSamplePackChangedEvent -= FreeStyleSampleManagerOnFreeStyleSamplePackChangedEvent;
			_unlockSamplePackManager.OnSamplePackIdStateChanged -= SamplePackUnlockStateChanged;
			_inAppManager.OnInAppsUnlockedDelegate -= OnInAppUnlocked;
			_qualityManager.QualityChangedEvent -= QualityManagerOnQualityChangedEvent;
			// The back-press listener added in OnShow is removed only here, not on hide.
			_globalInputManager.RemoveOnBackPressedListeners(this);
		}

		public void OnBackClicked()
		{
			Quit();
		}

		public void OnGoStoreButtonClicked()
		{
			_screenManager.ShowStoreScreen(StoreOpeningOrigin.DrumSelectionNavBar, ScreenTransitionOrientation.Bottom);
		}

		public void OnShow()
		{
			_eventManager.SendDrumsSelectionOpened();
			_globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
			// OnShow runs from the screen's Show before the base show, and OnHiden runs when the
			// screen's visibility becomes Hiding.
			_blurManager.RegisterBlur(_view);
		}

		public void OnHiden()
		{
			_blurManager.UnRegisterBlur(_view);
		}

		private void DisplayDrumPacks()
		{
			var samplePacks = _sampleManager.GetSamplePacks();
			var freeStyleSamplePackId = _sampleManager.GetFreeStyleSamplePack().GetSamplePackId();
			// One new PackClickHandler is created per call, and every item in the list shares it.
			_view.DisplayDrumPacks(samplePacks,
				freeStyleSamplePackId,
				_unlockSamplePackManager,
				new PackClickHandler(_view,
					_screenManager,
					_sampleManager,
					_unlockSamplePackManager,
					_rewardManager,
					_eventManager));
		}

		private void FreeStyleSampleManagerOnFreeStyleSamplePackChangedEvent()
		{
			SamplePack freeStyleSamplePack = _sampleManager.GetFreeStyleSamplePack();
			SamplePackId currentSamplePackId = freeStyleSamplePack.GetSamplePackId();
			var samplePacks = _sampleManager.GetSamplePacks();
			// Looks up the position of the freestyle pack in the pack list so the view can both
			// move the highlight and pick a scroll direction toward that index.
			int currentSamplePackIndex = SamplePack.GetIndex(samplePacks, currentSamplePackId);
			_view.SetCurrentSamplePackId(currentSamplePackId, currentSamplePackIndex);
		}

		private void QualityManagerOnQualityChangedEvent()
		{
			SyncBackgroundVisibility();
		}

		private void SyncBackgroundVisibility()
		{
			// Low shows only the low-quality background and High shows only the high-quality one;
			// any other value throws.
			switch (_qualityManager.GetQuality())
			{
				case Quality.Quality.Low:
					_view.SetHighQualityBackgroundVisibility(false);
					_view.SetLowQualityBackgroundVisibility(true);
					break;
				case Quality.Quality.High:
					_view.SetHighQualityBackgroundVisibility(true);
					_view.SetLowQualityBackgroundVisibility(false);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void OnInAppUnlocked(string inappid)
		{
			// Ignores inappid and refreshes the unlock state of every pack, so all packs reflect
			// the unlock manager after any in-app unlock.
			var samplePacks = _sampleManager.GetSamplePacks();
			foreach (SamplePack samplePack in samplePacks)
			{
				_view.ChangeSamplePackAvailabilityStatus(samplePack.GetSamplePackId(), _unlockSamplePackManager.IsSamplePackUnlocked(samplePack.GetSamplePackId()));
			}
		}

		private void Quit()
		{
			// Hides this screen and shows the freestyle screen, both sliding along the Bottom
			// orientation.
			_screenManager.HideDrumSelectionScreen(ScreenTransitionOrientation.Bottom);
			_screenManager.ShowFreeStyleScreen(ScreenTransitionOrientation.Bottom);
		}

		/// <summary>
		/// Routes item clicks to one of three outcomes, depending on the pack's unlock state and
		/// type.
		/// </summary>
		private class PackClickHandler : DrumSelectionItemViewBehaviour.PackClickedListener
		{
			private readonly DrumSelectionView _view;
			private readonly ScreenManager _screenManager;
			private readonly SampleManager _sampleManager;
			private readonly UnlockSamplePackManager _unlockSamplePackManager;
			private readonly RewardManager _rewardManager;
			private readonly EventManager _eventManager;

			public PackClickHandler(DrumSelectionView view,
				ScreenManager screenManager,
				SampleManager sampleManager,
				UnlockSamplePackManager unlockSamplePackManager,
				RewardManager rewardManager,
				EventManager eventManager)
			{
				Precondition.CheckNotNull(view);
				Precondition.CheckNotNull(screenManager);
				Precondition.CheckNotNull(sampleManager);
				Precondition.CheckNotNull(unlockSamplePackManager);
				Precondition.CheckNotNull(rewardManager);
				Precondition.CheckNotNull(eventManager);

				_view = view;
				_screenManager = screenManager;
				_sampleManager = sampleManager;
				_unlockSamplePackManager = unlockSamplePackManager;
				_rewardManager = rewardManager;
				_eventManager = eventManager;
			}

			public void OnPackClicked(SamplePack samplePack)
			{
				// An unlocked pack becomes the freestyle pack at once, the selection is logged,
				// and the screens switch.
				if (_unlockSamplePackManager.IsSamplePackUnlocked(samplePack.GetSamplePackId()))
				{
					_sampleManager.SetFreeStyleSamplePack(samplePack.GetSamplePackId());
					_eventManager.SendDrumSelected(samplePack.GetName());
					_screenManager.ShowFreeStyleScreen(ScreenTransitionOrientation.Bottom);
					_screenManager.HideDrumSelectionScreen(ScreenTransitionOrientation.Bottom);
				}
				else
				{
					// For a locked pack, only the Rewarded type goes through the reward flow;
					// every other locked type opens the store from the locked-item origin.
					if (samplePack.GetSamplePackType() == SamplePackType.Rewarded)
					{
						// The loader covers the wait for RequestReward, and the callback hides it
						// whether or not a reward was granted.
						_screenManager.ShowLoaderScreen(ScreenTransitionOrientation.None);
						_rewardManager.RequestReward(samplePack.GetSamplePackId(),
							(samplePackId, isRewarded) =>
							{
								_screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);

								// On a refused reward the pack stays locked and this screen stays
								// open.
								if (!isRewarded)
								{
									return;
								}

								_eventManager.SendDrumSelected(samplePack.GetName());
								// The pack is unlocked with the id passed back to the callback
								// before it is set as the freestyle pack.
								_unlockSamplePackManager.UnlockSamplePack(samplePackId);
								_sampleManager.SetFreeStyleSamplePack(samplePack.GetSamplePackId());
								_screenManager.ShowFreeStyleScreen(ScreenTransitionOrientation.Bottom);
								_screenManager.HideDrumSelectionScreen(ScreenTransitionOrientation.Bottom);
							});
					}
					else
					{
						_screenManager.ShowStoreScreen(StoreOpeningOrigin.DrumSelectionLockedItem, ScreenTransitionOrientation.Bottom);
					}
				}

				// This runs right after the branch on every path, so for a reward request it
				// reflects the freestyle pack at request time, before the callback runs.
				SamplePack currentSamplePack = _sampleManager.GetFreeStyleSamplePack();
				SamplePackId currentSamplePackId = currentSamplePack.GetSamplePackId();

				var samplePacks = _sampleManager.GetSamplePacks();
				int currentSamplePackIndex = SamplePack.GetIndex(samplePacks, currentSamplePackId);
				_view.SetCurrentSamplePackId(currentSamplePackId, currentSamplePackIndex);
			}
		}
	}
}
