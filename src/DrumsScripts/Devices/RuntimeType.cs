/*
 * Android and Ios share numbers with DeviceTarget, but NotSupported is 3 here and 2 there, so
 * casting between the two enums mismatches it.
 */
namespace DrumsScripts.Devices
{
    public enum RuntimeType
    {
        Android = 0,
        Ios = 1,
        Editor = 2,
        NotSupported = 3
    }
}
