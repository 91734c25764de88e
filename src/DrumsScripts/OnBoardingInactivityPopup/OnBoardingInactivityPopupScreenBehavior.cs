/*
 * Unity view for the inactivity popup. It builds its presenter in Awake using the application's
 * EventManager and forwards the shown state and the close button to that presenter. It hides
 * itself toward the bottom when the presenter asks.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Event;
using DrumsScripts.Screen;
using JetBrains.Annotations;

namespace DrumsScripts.OnBoardingInactivityPopup
{
    public class OnBoardingInactivityPopupScreenBehavior : ScreenBehaviour, OnBoardingInactivityPopupView
    {
        private OnBoardingInactivityPopupPresenter _presenter;

        private void Awake()
        {
            EventManager eventManager = ApplicationGraph.GetEventManager();
            _presenter = new OnBoardingInactivityPopupPresenter(this, eventManager);
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            // Only the Shown state triggers the presenter, so one display event is sent each time
            // the popup finishes appearing.
            if (GetVisibility() == Visibility.Shown)
            {
                _presenter.OnShown();
            }
        }

        public void HideScreen()
        {
            Hide(ScreenTransitionOrientation.Bottom);
        }

        /// <summary>
        /// UsedImplicitly stops the IDE from reporting this method as unused, because no C# code
        /// here calls it.
        /// </summary>
        [UsedImplicitly]
        public void OnCloseButtonClicked()
        {
            _presenter.OnCloseButtonClicked();
        }
    }
}
