/*
 * Five obsolete event kinds, used only by the deprecated SendEvent(EventType, string) overload.
 */
namespace BRAROTIA.GameEvent
{
	[System.Obsolete("We won't use this anymore in this package and it will be different for each apps")]
    public enum EventType
    {
        AdvertisingId,
        InappPurchased,
        AdRequested,
        AdDisplayed,
        GameReport,
    }
}
