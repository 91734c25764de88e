/*
 * Mediates the rating popup between its view and the blur, rating and event managers. The view
 * calls it as the screen shows and hides: the blur is registered before showing and removed on
 * hiding. It is also called when stars are selected or clicked; a click or a dismiss hides the
 * view and sends a matching event through the event manager.
 */
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.Event;

namespace DrumsScripts.Rating.Dialog
{
    public class RatingDialogPresenter
    {
        private readonly RatingDialogView _ratingDialogView;
        private readonly BlurManager _blurManager;
        private readonly RatingManager _ratingManager;
        private readonly EventManager _eventManager;

        public RatingDialogPresenter(RatingDialogView ratingDialogView,
                                     BlurManager blurManager,
                                     RatingManager ratingManager,
                                     EventManager eventManager)
        {
            Precondition.CheckNotNull(ratingDialogView);
            Precondition.CheckNotNull(blurManager);
            Precondition.CheckNotNull(ratingManager);
            Precondition.CheckNotNull(eventManager);

            _ratingDialogView = ratingDialogView;
            _blurManager = blurManager;
            _ratingManager = ratingManager;
            _eventManager = eventManager;
        }

        public void OnShow()
        {
            _blurManager.RegisterBlur(_ratingDialogView);
        }
        
        public void OnScreenShown()
        {
            _eventManager.SendCustomRatingPopupDisplayed();
        }

        public void OnScreenHidden()
        {
           _blurManager.UnRegisterBlur(_ratingDialogView);
        }

        /// <summary>
        /// Selection only updates which stars are lit; nothing is recorded until a click.
        /// </summary>
        public void OnStarsSelected(int nbStars)
        {
            _ratingDialogView.DisplaySelectedStars(nbStars);
        }

        public void OnStarsClicked(int nbStars)
        {
            _ratingDialogView.HideView();
            
            // Only 4 or 5 stars start the rating request flow and mark the app as rated; 1 to 3
            // stars only send an event.
            if (nbStars > 3)
            {
                _ratingManager.LaunchRequestRatingFlow();
                _ratingManager.TrackAppHasBeenRated();
                _eventManager.SendCustomRatingPopupRateAbove3Stars();
            }
            else
            {
                _eventManager.SendCustomRatingPopupRateBelowOrEqual3Stars();
            }
        }

        public void OnDismissClicked()
        {
            _ratingDialogView.HideView();
            _eventManager.SendCustomRatingPopupClickNoThanks();
        }
    }
}
