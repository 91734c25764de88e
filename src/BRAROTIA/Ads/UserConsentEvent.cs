/*
 * Consent screen steps: shown, accepted, declined, or skipped for one of two reasons.
 */
namespace BRAROTIA.Ads
{
    public enum UserConsentEvent
    {
        ConsentScreenDisplayed,
        ConsentScreenBtnAcceptClicked,
        ConsentScreenBtnDeclineCliked,
        ConsentScreenSkippedArleadyAccepted,
        ConsentScreenSkippedByMoPub,
    }
}
