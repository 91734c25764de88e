/*
 * Shows one sample pack as a tile in the drum selection list, with a title, an image, a selection
 * highlight and a VIP or reward badge. Awake builds a DrumSelectionItemPresenter with the scene's
 * sample manager, and the screen then passes pack data to it through SetSamplePack. The widget
 * setters write straight to the serialized UI objects. A click goes from OnClicked to the
 * presenter, and NotifyListenerPackClicked hands a pack to whatever listener
 * SetPackClickedListener stored.
 */
using System;
using DrumsScripts.DrumsScene;
using DrumsScripts.Sample;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.DrumSelection
{
	public class DrumSelectionItemViewBehaviour : MonoBehaviour, DrumSelectionItemView
	{
		[SerializeField] private Text _title;
		[SerializeField] private Image _image;
		[SerializeField] private Image _selectedPackImage;
		[SerializeField] private GameObject _vipBadge;
		[SerializeField] private GameObject _rewardBadge;

		private DrumSelectionItemPresenter _presenter;

		private PackClickedListener _packClickedListener;

		/// <summary>
		/// SetSamplePack, OnClicked, GetSamplePack and SetPackUnlockedStateChanged all use
		/// _presenter, so they need Awake to have run first.
		/// </summary>
		private void Awake()
		{
			var sampleManager = DrumsSceneGraph.GetSampleManager();
			_presenter = new DrumSelectionItemPresenter(this, sampleManager);
		}

		public void SetSamplePack(SamplePack samplePack, bool isCurrentSamplePack, bool isSamplePackUnlocked)
		{
			_presenter.OnSamplePackChanged(samplePack, isSamplePackUnlocked);
			_presenter.SetIsCurrentSamplePack(isCurrentSamplePack);
		}

		public void SetTitle(string title)
		{
			_title.text = title;
		}

		public void SetPackSprite(Sprite packSprite)
		{
			_image.sprite = packSprite;
		}

		/// <summary>
		/// Free hides both badges, Rewarded shows only the reward badge and VIP shows only the VIP
		/// badge, and a badge shows only while the pack is locked; for example Vip with
		/// isSamplePackUnlocked false shows the VIP badge. Any other enum value throws.
		/// </summary>
		public void SetSamplePackType(SamplePackType samplePackType, bool isSamplePackUnlocked)
		{
			switch (samplePackType)
			{
				case SamplePackType.Free:
					{
						_rewardBadge.SetActive(false);
						_vipBadge.SetActive(false);
						break;
					}
				case SamplePackType.Rewarded:
					{
						_rewardBadge.SetActive(!isSamplePackUnlocked);
						_vipBadge.SetActive(false);
						break;
					}
				case SamplePackType.Vip:
					{
						_rewardBadge.SetActive(false);
						_vipBadge.SetActive(!isSamplePackUnlocked);
						break;
					}
				default:
					throw new ArgumentOutOfRangeException(nameof(samplePackType), samplePackType, null);
			}
		}

		public void SetSelectedVisibility(bool visible)
		{
			_selectedPackImage.enabled = visible;
		}

		public void SetPackUnlockedStateChanged(bool isPackAvailable)
		{
			_presenter.OnPackAvailabilityChanged(isPackAvailable);
		}

		public void NotifyListenerPackClicked(SamplePack samplePack)
		{
			// If no listener has been set, the click is dropped without error.
			if (_packClickedListener == null)
			{
				return;
			}

			_packClickedListener.OnPackClicked(samplePack);
		}

		/// <summary>
		/// Sets the VIP badge directly, replacing whatever SetSamplePackType last chose for it.
		/// </summary>
		public void DisplayPremiumBadge(bool visible)
		{
			_vipBadge.SetActive(visible);
		}

		/// <summary>
		/// UsedImplicitly keeps JetBrains analysis from flagging this method as unused, since no
		/// code in the document calls it.
		/// </summary>
		[UsedImplicitly]
		public void OnClicked()
		{
			_presenter.OnPackClicked();
		}

		public SamplePack GetSamplePack()
		{
			return _presenter.GetSamplePack();
		}

		public void SetPackClickedListener(PackClickedListener listener)
		{
			_packClickedListener = listener;
		}

		/// <summary>
		/// DrumSelectionPresenter's nested PackClickHandler implements this interface, and
		/// DrumSelectionScreen gives one instance to every item.
		/// </summary>
		public interface PackClickedListener
		{
			void OnPackClicked(SamplePack samplePack);
		}
	}
}
