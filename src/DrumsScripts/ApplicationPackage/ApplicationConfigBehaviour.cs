/*
 * Exposes debug and testing flags set in the Unity inspector through ApplicationConfigManager
 * getters; IsIphoneWithNotchForced reads the _forceIsIphoneX field.
 */
using UnityEngine;

namespace DrumsScripts.ApplicationPackage
{
    public class ApplicationConfigBehaviour : MonoBehaviour, ApplicationConfigManager
    {
        [Header("God Mod")]
        [SerializeField]
        private bool _godmodActivated;
        [SerializeField]
        private bool _displayGodModButton;

        [Header("OnBoarding")]
        [SerializeField]
        private bool _forceOnBoarding;

        [Header("Monitoring")]
        [SerializeField]
        private bool _displayFpsCounter;
        [Header("Monitoring")]
        [SerializeField]
        private bool _forceIsIphoneX;

        public bool IsGodModButtonToDisplay()
        {
                return _displayGodModButton;
        }

        public bool IsGodModActivated()
        {
                return _godmodActivated;
        }

        /// <summary>
        /// The only setter. It changes the god mode flag on this component at runtime, so later
        /// IsGodModActivated calls return the new value, while the other flags keep their inspector
        /// values.
        /// </summary>
        public void SetGodModActivated(bool activated)
        {
                _godmodActivated = activated;
        }

        public bool IsOnBoardingForced()
        {
                return _forceOnBoarding;
        }

        public bool IsFpsCounterToDisplay()
        {
                return _displayFpsCounter;
        }

        public bool IsIphoneWithNotchForced()
        {
                return _forceIsIphoneX;
        }
    }
}
