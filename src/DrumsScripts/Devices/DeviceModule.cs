/*
 * Builds the device manager from the device model name and the country code of the default Android
 * locale, and passes the application config through. The country is read through a Java bridge to
 * java.util.Locale and upper-cased; a null locale yields an empty string.
 */
using System;
using System.Runtime.InteropServices;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using UnityEngine;

namespace DrumsScripts.Devices
{
  public class DeviceModule
  {
    private readonly ApplicationConfigManager _applicationConfigManager;

    public DeviceModule(ApplicationConfigManager applicationConfigManager)
    {
      Precondition.CheckNotNull(applicationConfigManager);
      _applicationConfigManager = applicationConfigManager;
    }
    
    public DeviceManager ProvideDeviceManager()
    {
      string deviceType = ProvideDeviceType();
      string deviceCountry = ProvideDeviceCountry();
      return new DeviceManagerImpl(deviceType, deviceCountry, _applicationConfigManager);
    }

    private static string ProvideDeviceType()
    {
      return SystemInfo.deviceModel;
    }

    private static string ProvideDeviceCountry()
    {
      string country = GetLocaleCode();
      return country ?? string.Empty;
    }
    private static string GetLocaleCode()
    {
      using AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
      using AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject> ("getDefault");

      // getCountry returns an empty string for a locale with no region, and ToUpper turns "fr"
      // into "FR".
      return defaultLocale == null ? string.Empty : defaultLocale.Call<string> ("getCountry").ToUpper ();
    }

    [DllImport("__Internal",  CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr brarotiaGetCountryCode();
 
    [DllImport("__Internal",  CallingConvention = CallingConvention.Cdecl)]
    public static extern int brarotiaFreeMem(IntPtr ptr);
  }
}
