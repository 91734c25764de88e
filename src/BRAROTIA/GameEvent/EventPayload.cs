using System;

namespace BRAROTIA.GameEvent
{
    [Serializable]
    public class EventPayload
    {
        // ReSharper disable once InconsistentNaming
        public string installation_id;
        // ReSharper disable once InconsistentNaming
        public string event_type;
        // ReSharper disable once InconsistentNaming
        public string value;
        // ReSharper disable once InconsistentNaming
        public long local_ts_millis;
        // ReSharper disable once InconsistentNaming
        public bool online;
        // ReSharper disable once InconsistentNaming
        public string vendor_id;
        // ReSharper disable once InconsistentNaming
        public string apps_flyer_id;
        // ReSharper disable once InconsistentNaming
        public string abtests;
        // ReSharper disable once InconsistentNaming
        public string inapp_tests;
        // ReSharper disable once InconsistentNaming
        public string configs;

        public EventPayload(
            string installationId,
            string type,
            long localTsMillis,
            bool isOnline,
            string vendorId,
            string appsFlyerId,
            string variation = "",
            string inAppTests = "",
            string configs = "",
            string optional_value = "")
        {
            installation_id = installationId;
            event_type = type;
            value = optional_value;
            local_ts_millis = localTsMillis;
            online = isOnline;
            vendor_id = vendorId;
            apps_flyer_id = appsFlyerId;
            inapp_tests = inAppTests;
            abtests = variation;
            this.configs = configs;
        }
    }
    
    [Serializable]
    public class EventsPayload
    {
        public EventPayload[] events;

        public EventsPayload(EventPayload[] events)
        {
            this.events = events;
        }
    }
}
