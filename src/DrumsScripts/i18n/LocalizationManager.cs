/*
 * Looks up the localized string for a key.
 */
namespace DrumsScripts.i18n
{
    public interface LocalizationManager
    {
        string GetLocalizedValue(string key);
    }
}
