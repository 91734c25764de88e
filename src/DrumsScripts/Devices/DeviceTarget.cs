/*
 * Build targets. It has no Editor member, so NotSupported is 2 here.
 */
namespace DrumsScripts.Devices
{
    public enum DeviceTarget
    {
        Android = 0,
        Ios = 1,
        NotSupported = 2
    }
}
