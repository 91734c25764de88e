/*
 * Shows sample packs as a horizontal list with a pager and snaps the panel so an item sits at
 * _centerToCompare. Awake builds the presenter from the scene and application graphs, and Start
 * runs the presenter's Start, which fills the list through DisplayDrumPacks. Becoming Showing
 * starts a per-frame snap coroutine, and becoming Hiding stops it and notifies the presenter. Each
 * frame when not dragging, the coroutine measures the item spacing and picks the item nearest the
 * centre. It then applies any one-step move that SetCurrentSamplePackId queued, recolours the
 * pager and moves the panel toward that item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Blur;
using DrumsScripts.Devices;
using DrumsScripts.DrumsScene;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.Quality;
using DrumsScripts.Reward;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using DrumsScripts.UnlockSamplePack;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.DrumSelection
{
	public class DrumSelectionScreen : ScreenBehaviour, DrumSelectionView
	{
		/// <summary>
		/// Each frame the lerp factor is Time.deltaTime times this value; at 60 fps that is 13/60 ≈
		/// 0.22 of the remaining distance.
		/// </summary>
		private const float SnapForce = 13f;

		private DrumSelectionPresenter _presenter;

		[SerializeField] private RectTransform _panel;
		[SerializeField] private RectTransform _centerToCompare;
		[SerializeField] private GameObject _itemContainer;
		[SerializeField] private DrumSelectionItemViewBehaviour _itemPrefab;
		[SerializeField] private GameObject _pagerIndicatorContainer;
		[SerializeField] private Image _pagerIndicatorPrefab;
		[SerializeField] private Color _pagerIndicatorSelectedColor;
		[SerializeField] private Color _pagerIndicatorDefaultColor;
		[SerializeField] private ScrollRect _listScrollRect;

		[Header("Background")]
		[SerializeField] private GameObject _highQualityBackground;
		[SerializeField] private GameObject _lowQualityBackground;

		private readonly List<DrumSelectionItemViewBehaviour> _drumSelectionItemViewBehaviours =
			new List<DrumSelectionItemViewBehaviour>();
		private readonly List<RectTransform> _drumSelectionItemRectTransform = new List<RectTransform>();
		private readonly List<Image> _indicators = new List<Image>();
		/// <summary>
		/// Sized to the item count in DisplayDrumPacks and refilled every snap frame by
		/// ComputePositionToLerpButton.
		/// </summary>
		private float[] _buttonsDistancesToCenter;
		/// <summary>
		/// Stays -1 until the snap coroutine measures the spacing with at least two items.
		/// </summary>
		private float _distanceBetweenTwoButtons = -1f;
		private bool _dragging;
		/// <summary>
		/// Changed only in ComputePositionToLerpButton, and only when no move is queued; it starts
		/// at 0.
		/// </summary>
		private int _currentPageIndex;
		private Coroutine _snapCoroutine;
		/// <summary>
		/// _goRight and _goLeft hold a queued one-page move set by SetCurrentSamplePackId, and at
		/// most one of them is true.
		/// </summary>
		private bool _goRight;
		private bool _goLeft;

		protected void Awake()
		{
			_presenter = CreatePresenter();
		}

		protected override void Start()
		{
			base.Start();

			_presenter.Start();
		}

		public override void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
		{
			// The presenter is notified (event, back-press listener, blur) before the base class
			// starts the show.
			_presenter.OnShow();
			base.Show(orientation);
		}

		protected override void OnVisibilityChanged()
		{
			base.OnVisibilityChanged();

			switch (GetVisibility())
			{
				case Visibility.Showing:
				{
					StartSnap();
					break;
				}
				case Visibility.Hiding:
				{
					StopSnap();
					_presenter.OnHiden();
					break;
				}
			}
		}

		private void OnDestroy()
		{
			_presenter.OnDestroy();
			StopSnap();
		}

		public void DisplayDrumPacks(
			List<SamplePack> samplePacks,
			SamplePackId currentSamplePackId,
			UnlockSamplePackManager samplePackUnlockManager,
			DrumSelectionItemViewBehaviour.PackClickedListener listener
		)
		{
			// Old items and indicators are destroyed and the lists are cleared before rebuilding,
			// so indexes in both lists match the order of samplePacks.
			ClearContainer(_itemContainer);
			_drumSelectionItemViewBehaviours.Clear();
			_drumSelectionItemRectTransform.Clear();
			foreach (SamplePack samplePack in samplePacks)
			{
				var drumSelectionItemViewBehaviour = Instantiate(_itemPrefab);

				SamplePackId samplePackId = samplePack.GetSamplePackId();
				bool isCurrentSamplePack = samplePackId == currentSamplePackId;
				drumSelectionItemViewBehaviour.SetSamplePack(samplePack, isCurrentSamplePack, samplePackUnlockManager.IsSamplePackUnlocked(samplePackId));
				drumSelectionItemViewBehaviour.SetPackClickedListener(listener);
				// Passing false for worldPositionStays keeps the prefab's local layout under the
				// container.
				drumSelectionItemViewBehaviour.transform.SetParent(_itemContainer.transform, false);
				_drumSelectionItemViewBehaviours.Add(drumSelectionItemViewBehaviour);

				_drumSelectionItemRectTransform.Add(drumSelectionItemViewBehaviour.GetComponent<RectTransform>());
			}

			int numberOfSamplePack = _drumSelectionItemViewBehaviours.Count;
			_buttonsDistancesToCenter = new float[numberOfSamplePack];

			ClearContainer(_pagerIndicatorContainer);
			_indicators.Clear();
			for (int i = 0; i < samplePacks.Count; i++)
			{
				Image image = Instantiate(_pagerIndicatorPrefab);
				image.transform.SetParent(_pagerIndicatorContainer.transform, false);
				// The highlighted indicator comes from _currentPageIndex, which is still 0 on the
				// first display.
				image.color = _currentPageIndex == i
					? _pagerIndicatorSelectedColor
					: _pagerIndicatorDefaultColor;
				
				_indicators.Add(image);
			}
		}

		public void ChangeSamplePackAvailabilityStatus(SamplePackId samplePackId, bool isPackUnlocked)
		{
			// Every item whose pack has this id is updated, not just the first one.
			foreach (DrumSelectionItemViewBehaviour drumSelectionItemViewBehaviour in _drumSelectionItemViewBehaviours)
			{
				SamplePack samplePack = drumSelectionItemViewBehaviour.GetSamplePack();
				if (samplePack.GetSamplePackId() == samplePackId)
				{
					drumSelectionItemViewBehaviour.SetPackUnlockedStateChanged(isPackUnlocked);
				}
			}
		}

		public void SetCurrentSamplePackId(SamplePackId currentSamplePackId, int currentSamplePackIndex)
		{
			foreach (DrumSelectionItemViewBehaviour drumSelectionItemViewBehaviour in _drumSelectionItemViewBehaviours)
			{
				SamplePack samplePack = drumSelectionItemViewBehaviour.GetSamplePack();
				bool visible = currentSamplePackId == samplePack.GetSamplePackId();
				drumSelectionItemViewBehaviour.SetSelectedVisibility(visible);
			}

			// Compares the new index with the current page to queue a direction; for example, page
			// 2 and index 4 set _goRight true and _goLeft false, and an equal index clears both.
			if (currentSamplePackIndex == _currentPageIndex)
			{
				_goRight = false;
				_goLeft = false;
			}
			else if (currentSamplePackIndex > _currentPageIndex)
			{
				_goRight = true;
				_goLeft = false;
			}
			else
			{
				_goRight = false;
				_goLeft = true;
			}
		}

		public void SetHighQualityBackgroundVisibility(bool visible)
		{
			_highQualityBackground.SetActive(visible);
		}

		public void SetLowQualityBackgroundVisibility(bool visible)
		{
			_lowQualityBackground.SetActive(visible);
		}

		public void EnableListInertia()
		{
			_listScrollRect.inertia = true;
		}

		public void DisableListInertia()
		{
			_listScrollRect.inertia = false;
		}

		public ScreenBehaviour.Visibility GetScreenVisibility()
		{
			return GetVisibility();
		}

		[UsedImplicitly]
		public void OnDragStarted()
		{
			// While _dragging is true, the snap coroutine leaves the panel alone.
			_dragging = true;
		}

		[UsedImplicitly]
		public void OnDragEnded()
		{
			_dragging = false;
		}

		[UsedImplicitly]
		public void OnBackClicked()
		{
			_presenter.OnBackClicked();
		}

		[UsedImplicitly]
		public void OnGoStoreButtonClicked()
		{
			_presenter.OnGoStoreButtonClicked();
		}

		private float ComputePositionToLerpButton()
		{
			for (int i = 0; i < _drumSelectionItemViewBehaviours.Count; i++)
			{
				// Horizontal world-space distance from each item to the reference centre.
				_buttonsDistancesToCenter[i] =
					Mathf.Abs(_centerToCompare.transform.position.x -
					_drumSelectionItemViewBehaviours[i].transform.position.x);
			}
			var minDistance = Mathf.Min(_buttonsDistancesToCenter);
			var minButtonNum = 0;
			for (var i = 0; i < _drumSelectionItemViewBehaviours.Count; i++)
			{
				// Within a 0.001 tolerance the later index wins, so when two items are equally
				// close the higher index is chosen.
				if (Math.Abs(minDistance - _buttonsDistancesToCenter[i]) < 0.001f) 
				{
					minButtonNum = i;
				}
			}

			// A queued move targets the page one step from _currentPageIndex and is cleared once
			// the nearest item is that page. Only with nothing queued does the nearest item become
			// the current page.
			if (_goLeft)
			{
				if (minButtonNum == _currentPageIndex - 1)
				{
					_goLeft = false;
				}
				else
				{
					minButtonNum = _currentPageIndex - 1;
				}
			}
			else if (_goRight)
			{
				if (minButtonNum == _currentPageIndex + 1)
				{
					_goRight = false;
				}
				else
				{
					minButtonNum = _currentPageIndex + 1;
				}
			}
			else
			{
				_currentPageIndex = minButtonNum;
			}

			for (int i = 0; i < _indicators.Count; i++)
			{
				_indicators[i].color = minButtonNum == i
					? _pagerIndicatorSelectedColor
					: _pagerIndicatorDefaultColor;
			}

			// Target panel x is the index times minus the spacing; for example, index 2 with 300
			// units of spacing gives -600.
			return minButtonNum*-_distanceBetweenTwoButtons;
		}

		private void LerpToButton(float position)
		{
			var newPosition = _panel.position;

			// Mathf.Lerp clamps its factor to 1, so a long frame jumps straight to the target
			// instead of overshooting.
			newPosition.x = Mathf.Lerp(newPosition.x, position, Time.deltaTime*SnapForce);

			_panel.position = newPosition;
		}

		private void StartSnap()
		{
			// Stopping first ensures only one snap coroutine runs at a time.
			StopSnap();
			_snapCoroutine = StartCoroutine(SnapEnumerator());
		}

		private void StopSnap()
		{
			if (_snapCoroutine == null)
			{
				return;
			}

			StopCoroutine(_snapCoroutine);
			_snapCoroutine = null;
		}

		private IEnumerator SnapEnumerator()
		{
			while (true)
			{
				if (!_dragging)
				{
					// Spacing is measured from items 0 and 1, so with fewer than two items or
					// indicators the panel is not snapped.
					if (_drumSelectionItemViewBehaviours.Count >= 2 && _indicators.Count >= 2)
					{
						_distanceBetweenTwoButtons =
							Mathf.Abs(_drumSelectionItemRectTransform[1].position.x -
							_drumSelectionItemRectTransform[0].position.x);

						var buttonTolerp = ComputePositionToLerpButton();
						LerpToButton(buttonTolerp);

						// Resetting local y every snapped frame keeps the panel on its horizontal
						// line after a drag.
						SetLocalPositionY(_panel, 0);
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Dependencies come from DrumsSceneGraph and ApplicationGraph, and the presenter's
		/// constructor rejects any that are null.
		/// </summary>
		private DrumSelectionPresenter CreatePresenter()
		{
			var screenManager = DrumsSceneGraph.GetScreenManager();
			var sampleManager = DrumsSceneGraph.GetSampleManager();
			var inAppManager = DrumsSceneGraph.GetInAppManager();
			var blurManager = DrumsSceneGraph.GetBlurManager();
			var qualityManager = ApplicationGraph.GetQualityManager();
			var deviceManager = ApplicationGraph.GetDeviceManager();
			var globalInputManager = DrumsSceneGraph.GetGlobalInputManager();
			var unlockSamplePackManager = DrumsSceneGraph.GetTemporaryUnlockSamplePackManager();
			var rewardManager = DrumsSceneGraph.GetRewardManager();
			var eventManager = ApplicationGraph.GetEventManager();

			return new DrumSelectionPresenter(this,
				screenManager,
				sampleManager,
				inAppManager,
				blurManager,
				qualityManager,
				deviceManager,
				globalInputManager,
				unlockSamplePackManager,
				rewardManager,
				eventManager);
		}

		private static void ClearContainer(GameObject container)
		{
			// Child 0 is detached and then destroyed immediately, so childCount drops on every
			// pass, the loop ends, and new children are never mixed with old ones.
			while (container.transform.childCount > 0)
			{
				Transform transform = container.transform.GetChild(0);
				transform.SetParent(null, false);
				DestroyImmediate(transform.gameObject);
			}
		}

		private static void SetLocalPositionY(Transform transform, float localPositionY)
		{
			Vector3 localPosition = transform.localPosition;
			localPosition.y = localPositionY;
			transform.localPosition = localPosition;
		}
	}
}
