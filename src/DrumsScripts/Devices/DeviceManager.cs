/*
 * Answers device questions: type and country strings, device-model and notch checks, editor and
 * development-build flags, and the runtime and target enums.
 */
namespace DrumsScripts.Devices
{
    public interface DeviceManager
    {
        string GetDeviceType();
        string GetDeviceCountry();
        bool IsIpad();
        bool IsIphoneWithNotch();
        bool IsEditor();
        bool IsDevelopmentBuild();
        RuntimeType GetRuntimeType();
        DeviceTarget GetDeviceTarget();
    }
}
