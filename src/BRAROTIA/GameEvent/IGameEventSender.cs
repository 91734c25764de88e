#pragma warning disable 618 // Disables warning "[Obsolete] method"

namespace BRAROTIA.GameEvent
{
    public interface IGameEventSender
    {
        [System.Obsolete("This method is now deprecated and we should use SendEvent(string, string)" 
            + "or SendEvent(EventBuilder)")]
        void SendEvent(EventType eventType, string eventValue = "");

        void SendEvent(string eventType, string value);
        
        /// <summary>
        /// Sends an event for the TextCrush plateform.
        /// Underlying client will dispatch event to all subscribed interceptors.
        /// </summary>
        /// <param name="eventBuilder">Event builder.</param>
        void SendEvent(Event.Builder eventBuilder);

        /// <summary>
        /// Registers an EventInterceptor instance that will get notified
        /// of each event send by the client.
        /// </summary>
        /// <param name="interceptor"></param>
        void AddInterceptor(EventInterceptor interceptor);
    }
}
