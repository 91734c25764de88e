/*
 * Presents one sample-pack entry of a drum selection list. OnSamplePackChanged stores the pack and
 * pushes its name, sprite, type and lock state to the view. Availability updates, clicks and the
 * selected marker then act on that stored pack.
 */
using DrumsScripts.Common;
using DrumsScripts.Sample;
using UnityEngine;

namespace DrumsScripts.DrumSelection
{
    public class DrumSelectionItemPresenter
    {
        private readonly DrumSelectionItemView _view;
        private readonly SampleManager _sampleManager;

        private SamplePack _samplePack;

        public DrumSelectionItemPresenter(DrumSelectionItemView view, SampleManager sampleManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(sampleManager);
            _view = view;
            _sampleManager = sampleManager;
        }

        public SamplePack GetSamplePack()
        {
            return _samplePack;
        }

        public void OnSamplePackChanged(SamplePack samplePack, bool isSamplePackUnlocked)
        {
            _samplePack = samplePack;

            string samplePackName = samplePack.GetName();
            SamplePackId samplePackId = samplePack.GetSamplePackId();
            SamplePackType samplePackType = samplePack.GetSamplePackType();

            Sprite samplePackSprite = _sampleManager.GetSamplePackSprite(samplePackId);

            _view.SetTitle(samplePackName);
            _view.SetPackSprite(samplePackSprite);
            _view.SetSamplePackType(samplePackType, isSamplePackUnlocked);
        }

        /// <summary>
        /// Needs a prior OnSamplePackChanged, since it reads the stored pack's type.
        /// </summary>
        public void OnPackAvailabilityChanged(bool isPackUnlocked)
        {
            _view.SetSamplePackType(_samplePack.GetSamplePackType(), isPackUnlocked);
        }

        /// <summary>
        /// Hands the stored pack to the view, which passes it on to its listener.
        /// </summary>
        public void OnPackClicked()
        {
            Precondition.CheckNotNull(_samplePack);
            _view.NotifyListenerPackClicked(_samplePack);
        }

        public void SetIsCurrentSamplePack(bool isCurrentSamplePack)
        {
            _view.SetSelectedVisibility(isCurrentSamplePack);
        }
    }
}
