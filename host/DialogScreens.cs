using DrumsScripts.Rating.Dialog;
using DrumsScripts.Screen;
using DrumsScripts.Settings;
using DrumsScripts.UnlockDialog;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsHost
{
    /// <summary>
    /// The parts of the rating and unlock dialogs, settings and the FPS monitor that the game reads and blank objects can't give:
    /// the buttons of their scenes, wired to the handlers the scene wires them to.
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

            // The device's notification shade: lists what is scheduled and taps a notification.
            Blank.Make<NotificationShade>("NotificationShade");
        }

        private static Component Named(Component component, string name)
        {
            component.name = name;
            return component;
        }
    }
}
