/*
 * Saves and reads two config containers. SaveConfig is overloaded, so the argument's static type
 * picks which one is saved.
 */
namespace DrumsScripts.Config
{
    public interface ConfigStorage
    {
        void SaveConfig(ConfigStorageContainer config);
        void SaveConfig(ConfigSlideStorageContainer config);
        ConfigStorageContainer GetUserConfig();
        ConfigSlideStorageContainer GetSlideConfig();
    }
}
