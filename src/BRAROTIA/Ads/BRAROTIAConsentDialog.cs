/*
 * A MonoBehaviour dialog for ads consent. Each button handler passes the answer to the MoPub
 * wrapper as GDPR consent granted or revoked, deactivates the dialog's GameObject, and only then
 * raises its event if anything has subscribed.
 */
using System;

using JetBrains.Annotations;

using UnityEngine;

namespace BRAROTIA.Ads {

// Ads consent dialog: the user's accept or decline is given to the MoPub wrapper, then the dialog hides
    public class BRAROTIAConsentDialog : MonoBehaviour {
        public event Action OnAcceptedClickedEvent;
        public event Action OnDeclineClickedEvent;

        private BRAROTIAMoPubWrapper _moPubWrapper;

        /// <summary>
        /// Show has to run before either click handler, because both handlers call _moPubWrapper,
        /// which only Show assigns.
        /// </summary>
        public void Show(BRAROTIAMoPubWrapper moPubWrapper) {
            _moPubWrapper = moPubWrapper;
            gameObject.SetActive(true);
        }

        [UsedImplicitly]
        public void OnAcceptClicked() {
            _moPubWrapper.GrantConsentGdpr();
            gameObject.SetActive(false);
            if (OnAcceptedClickedEvent != null) {
                OnAcceptedClickedEvent();
            }
        }

        [UsedImplicitly]
        public void OnDeclineClicked() {
            _moPubWrapper.RevokeConsentGdpr();
            gameObject.SetActive(false);
            if (OnDeclineClickedEvent != null) {
                OnDeclineClickedEvent();
            }
        }
    }

}
