/*
 * Presenter for the onboarding inactivity popup. It reports a display event to EventManager
 * whenever the view becomes shown. On close it reports a close event first, then asks the view to
 * hide.
 */
using DrumsScripts.Common;
using DrumsScripts.Event;

namespace DrumsScripts.OnBoardingInactivityPopup
{
    public class OnBoardingInactivityPopupPresenter
    {
        private readonly OnBoardingInactivityPopupView _view;
        private readonly EventManager _eventManager;

        public OnBoardingInactivityPopupPresenter(OnBoardingInactivityPopupView view, EventManager eventManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(eventManager);

            _view = view;
            _eventManager = eventManager;
        }

        public void OnShown()
        {
            _eventManager.SendOnBoardingInactivityPopupDisplay();
        }

        public void OnCloseButtonClicked()
        {
            _eventManager.SendOnBoardingInactivityPopupClose();
            // The close event is sent before the hide transition starts.
            _view.HideScreen();
        }
    }
}
