using System.IO;

using UnityEngine;

namespace BRAROTIA.Ads {
    using BRAROTIA.GameEvent;

// Keeps the user's answer to the ads consent (in persistentDataPath) and reports each consent step as a game event
    public class BRAROTIAMoPubConsentProvider {
        private const string UserConsentEventType = "user_consent";
        private static readonly string ConsentFilePath = Application.persistentDataPath + "/mopub_user_consent.dat";

        public void SaveStatus(bool consented) {
            File.WriteAllText(ConsentFilePath, consented ? "1" : "0");
        }

        public bool GetStatus() {
            return File.Exists(ConsentFilePath) && File.ReadAllText(ConsentFilePath) == "1";
        }

        public void NotifyUserConsentListeners(UserConsentEvent userConsentEvent) {
            GameEventSender.Instance().SendEvent(UserConsentEventType, userConsentEvent.ToString());
        }
    }

}
