using System;
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.Quality;

namespace DrumsScripts.UnlockDialog
{
    /// <summary>
    /// Drives the unlock dialog view. It keeps the low and high quality backgrounds matched to the
    /// current quality setting, registers the view for blur while it is shown, and plays its intro
    /// animation. OnStart and OnDestroy must come in pairs, because the quality event subscription
    /// made in one is removed only in the other.
    /// </summary>
    public class UnlockDialogPresenter
    {
        private readonly UnlockDialogView _unlockDialogView;
        private readonly BlurManager _blurManager;
        private readonly QualityManager _qualityManager;

        public UnlockDialogPresenter(UnlockDialogView unlockDialogView, BlurManager blurManager, QualityManager qualityManager)
        {
            Precondition.CheckNotNull(unlockDialogView);
            Precondition.CheckNotNull(blurManager);
            Precondition.CheckNotNull(qualityManager);
            
            _unlockDialogView = unlockDialogView;
            _blurManager = blurManager;
            _qualityManager = qualityManager;
        }

        public void OnStart()
        {
            _qualityManager.QualityChangedEvent += QualityManagerOnQualityChangedEvent;
            // Syncs right away so the backgrounds are correct before any quality change event
            // arrives.
            SyncBackgroundVisibility();
        }

        public void OnHiden()
        {
            // Undoes the RegisterBlur call made in OnScreenShown; the screen behaviour calls this
            // when hiding starts.
            _blurManager.UnRegisterBlur(_unlockDialogView);
        }

        public void OnScreenShown()
        {
            _blurManager.RegisterBlur(_unlockDialogView);
            _unlockDialogView.StartAnimation();
        }

        public void OnDestroy()
        {
            _qualityManager.QualityChangedEvent -= QualityManagerOnQualityChangedEvent;
        }

        public void OnOkClicked()
        {
            // Only hides the view; the unlock itself was already stored and announced before the
            // dialog appeared.
            _unlockDialogView.HideView();
        }

        private void QualityManagerOnQualityChangedEvent()
        {
            SyncBackgroundVisibility();
        }

        private void SyncBackgroundVisibility()
        {
            // Exactly one background is active at any time, for example Low turns the high one off
            // and the low one on. Any other quality value throws and leaves the backgrounds
            // unchanged.
            switch (_qualityManager.GetQuality())
            {
                case Quality.Quality.Low:
                    _unlockDialogView.SetHighQualityBackgroundVisibility(false);
                    _unlockDialogView.SetLowQualityBackgroundVisibility(true);
                    break;
                case Quality.Quality.High:
                    _unlockDialogView.SetHighQualityBackgroundVisibility(true);
                    _unlockDialogView.SetLowQualityBackgroundVisibility(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
