/*
 * Maps each EventType value to the snake_case type string that is sent. The sender's EventType
 * overload of SendEvent relies on it.
 */
using System;

namespace BRAROTIA.GameEvent
{
    public static class EventTypeExtensions
    {
        public static string StringValue(this EventType type)
        {
            switch (type)
            {
                case EventType.AdvertisingId:
                    return "advertising_id";
                case EventType.InappPurchased:
                    return "inapp_purchased";
                case EventType.AdRequested:
                    return "ad_requested";
                case EventType.AdDisplayed:
                    return "ad_displayed";
                case EventType.GameReport:
                    return "game_report";
                // Any value without a case, such as an integer cast to EventType, throws instead
                // of producing a string.
                default:
                    throw new Exception("Unknown EventType");
            }
        }
    }
}
