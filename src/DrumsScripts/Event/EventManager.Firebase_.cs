/*
 * The enums that qualify some EventManager calls (event type names are in EventTypeApp.cs).
 */
namespace DrumsScripts.Event
{
    /// <summary>
    /// Where a buy click came from, passed to SendBuyClicked.
    /// </summary>
    public enum SendBuyClickedEnum
    {
        OnBoarding,
        Store,
        InHouseAdsStore
    }
    
    /// <summary>
    /// Why the onboarding store closed: a completed purchase or the close button.
    /// </summary>
    public enum SendOnBoardingScreenDismissStoreEnum
    {
        BuyCompleted,
        CloseButton
    }

    /// <summary>
    /// Dismiss cause shared by the in-house, main and track store dismiss calls.
    /// </summary>
    public enum SendStoreScreenDismissEnum
    {
        CloseButton,
        RestoreSuccess
    }
}
