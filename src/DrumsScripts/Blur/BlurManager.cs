/*
 * Registers and unregisters screens for blur and can force a blur; registration returns a bool.
 */
namespace DrumsScripts.Blur
{
    public interface BlurManager
    {
        bool RegisterBlur(Screen.Screen screen);
        void UnRegisterBlur(Screen.Screen screen);
        void ForceBlur();
    }
}
