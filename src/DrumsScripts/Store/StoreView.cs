/*
 * Store screen filled with prices and platform text: five price strings set in one call, a restore
 * toggle, Android and iOS terms that each have their own visibility, and a query for screen
 * visibility.
 */
using ScreenBehaviour = DrumsScripts.Screen.ScreenBehaviour;

namespace DrumsScripts.Store
{
    public interface StoreView
    {
        void SetPurchaseTextButtons(
            string weekSubtitleText,
            string oneMonthPriceText,
            string sixMonthCurrentPriceText,
            string sixMonthRealPriceText,
            string lifetimePriceText);

        void SetRestoreVisibility(bool visible);

        void SetAndroidTosVisibility(bool visible);

        void SetIosTosVisibility(bool visible);

        void SetIosTosText(string text);

        void SetAndroidTosText(string text);

        ScreenBehaviour.Visibility GetScreenVisibility();
    }
}
