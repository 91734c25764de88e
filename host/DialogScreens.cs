using BRAROTIA.Ads;
using DrumsScripts.Common;
using DrumsScripts.OnBoardingInactivityPopup;
using DrumsScripts.Rating.Dialog;
using DrumsScripts.Screen;
using DrumsScripts.Settings;
using DrumsScripts.UnlockDialog;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsHost
{
    /// <summary>
    /// The parts of the rating, unlock, onboarding inactivity and ads consent dialogs, settings and the FPS monitor that the
    /// game reads and blank objects can't give: the buttons of their scenes, wired to the handlers the scene wires them to,
    /// and their fixed labels.
    /// </summary>
    public static class DialogScreens
    {
        public static void Configure(ScreenManagerBehaviour manager)
        {
            var rating = ((GameObject)Blank.Get(manager, "_ratingScreenPrefab")).GetComponent<RatingDialogScreenBehaviour>();
            for (var star = 1; star <= 5; star++)
            {
                var image = (Component)Blank.Get(rating, "_star" + star);
                image.name = "RatingStar" + star;
                // A press on a star fills the stars up to it, a tap rates.
                var starsButton = image.gameObject.AddComponent<RatingStarsButton>();
                starsButton.StarNumber = star;
                starsButton.RatingDialogScreenBehaviour = rating;
                Blank.Wire(image, rating, "OnStar" + star + "Clicked");
            }
            Blank.Wire(Named((Component)Blank.Get(rating, "_dismissButton"), "RatingNoThanks"), rating, "OnDismissClicked");

            var settings = ((GameObject)Blank.Get(manager, "_settingsScreenPrefab")).GetComponent<SettingsScreenBehaviour>();
            Blank.Wire(Named((Component)Blank.Get(settings, "_lowQualityImage"), "SettingsLow"), settings, "OnLowQualityClicked");
            Blank.Wire(Named((Component)Blank.Get(settings, "_highQualityImage"), "SettingsHigh"), settings, "OnHighQualityClicked");
            Blank.Wire(Blank.Make<Transform>("SettingsFaq", ((GameObject)Blank.Get(settings, "_androidContainer")).transform), settings, "OnInfosClicked");
            Blank.Wire(Blank.Make<Transform>("SettingsBack", settings), settings, "OnBackClicked");

            var unlock = (UnlockDialogScreenBehaviour)Blank.Get(manager, "_unlockDialogScreenBehaviour");
            Blank.Wire(Blank.Make<Transform>("UnlockOk", unlock), unlock, "OnOkClicked");

            var inactivity = (OnBoardingInactivityPopupScreenBehavior)Blank.Get(manager, "_onBoardingInactivityPopupScreenPrefab");
            Label(Blank.Make<Transform>("InactivityTitle", inactivity), "inactivity_popup_title");
            Label(Blank.Make<Transform>("InactivityText", inactivity), "inactivity_popup_text");
            Label(Blank.Button(inactivity, "InactivityCloseButton", inactivity, "OnCloseButtonClicked"), "inactivity_popup_close");

            // The device's notification shade: lists what is scheduled and taps a notification.
            Blank.Make<NotificationShade>("NotificationShade");
        }

        // The ads consent dialog, hidden until the ads SDK asks: its texts and the Accept/Decline buttons.
        public static BRAROTIAConsentDialog ConsentDialog()
        {
            var dialog = Blank.Make<BRAROTIAConsentDialog>("ConsentDialog");
            dialog.gameObject.SetActive(false);
            Label(Blank.Make<Transform>("ConsentTitle", dialog), "consent_title");
            Label(Blank.Make<Transform>("ConsentText", dialog), "consent_text");
            Label(Blank.Button(dialog, "ConsentAcceptButton", dialog, nameof(BRAROTIAConsentDialog.OnAcceptClicked)), "consent_accept");
            Label(Blank.Button(dialog, "ConsentDeclineButton", dialog, nameof(BRAROTIAConsentDialog.OnDeclineClicked)), "consent_decline");
            return dialog;
        }

        // A fixed label, filled from its key by the game's TranslatableElement when it wakes (the owner is not awake yet).
        private static void Label(Component owner, string key)
        {
            owner.gameObject.AddComponent<Text>();
            owner.gameObject.AddComponent<TranslatableElement>().key = key;
        }

        private static Component Named(Component component, string name)
        {
            component.name = name;
            return component;
        }
    }
}
