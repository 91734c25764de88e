/*
 * Device manager with fixed platform answers. It returns the device type and country given at
 * construction unchanged, reports Android as both the runtime type and the device target, and
 * answers false for iPad, editor and development build. IsIphoneWithNotch reflects only the
 * application config's forced flag, so the notch layout follows configuration rather than
 * hardware.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using UnityEngine;

namespace DrumsScripts.Devices
{
    public class DeviceManagerImpl : DeviceManager
    {
        /// <summary>
        /// DeviceModule passes the device model string and an uppercase country code, or an empty
        /// string.
        /// </summary>
        private readonly string _deviceType;
        private readonly string _deviceCountry;
        private readonly ApplicationConfigManager _applicationConfigManager;

        public DeviceManagerImpl(string deviceType, string deviceCountry, ApplicationConfigManager applicationConfigManager)
        {
            Precondition.CheckNotNull(applicationConfigManager);
            _deviceType = deviceType;
            _deviceCountry = deviceCountry;
            _applicationConfigManager = applicationConfigManager;
        }

        public string GetDeviceType()
        {
            return _deviceType;
        }

        public string GetDeviceCountry()
        {
            return _deviceCountry;
        }

        public bool IsIpad()
        {
           return false;
        }

        public bool IsIphoneWithNotch()
        {
            //Forced activate the view on all device
            if (_applicationConfigManager.IsIphoneWithNotchForced())
            {
               return true;
            }
            return false;
        }

        public bool IsEditor()
        {
            return false;
        }

        public bool IsDevelopmentBuild()
        {
            return false;
        }

        public RuntimeType GetRuntimeType()
        {
            return RuntimeType.Android;
        }

        public DeviceTarget GetDeviceTarget()
        {
            return DeviceTarget.Android;
        }
    }
}
