/*
 * Asks for confirmation before quitting. Registered as a back-press listener at quit priority, it
 * shows a popup on each back press. The popup's Quit action exits the application and its Cancel
 * action leaves the app running. destroy removes the listener.
 */
using DrumsScripts.Common;
using DrumsScripts.GlobalInput;
using UnityEngine;

namespace DrumsScripts.QuitDialog
{
    public class QuitDialogManagerImpl : QuitDialogManager, OnBackPressedListener
    {
        private readonly GlobalInputManager _globalInputManager;
        private bool _popupDisplayed;

        private MNPopup _popup;

        public QuitDialogManagerImpl(GlobalInputManager globalInputManager)
        {
            Precondition.CheckNotNull(globalInputManager);
            
            _globalInputManager = globalInputManager;

            // Registered in the constructor; the listener stays in place until destroy is called.
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.Quit);
            
            _popup = new MNPopup("Drums", "You are about to quit the game");
                 
            _popup.AddAction("Quit", new MNPopup.MNPopupAction(()=>
                                                              {
                                                                  Application.Quit();
                                                                  _popupDisplayed = false;
                                                              }) );
            _popup.AddAction("Cancel", new MNPopup.MNPopupAction(()=>
                                                                {
                                                                    _popupDisplayed = false;
                                                                }) );
        }

        public void destroy()
        {
            _globalInputManager.RemoveOnBackPressedListeners(this);
        }

        public bool OnBackPressed()
        {
            _popup.Show();
            // Returns true on every back press and shows the same popup each time.
            return true;
        }
    }
}
