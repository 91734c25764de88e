/*
 * Serializable pair of a fixed config key and a boolean flag. It is rendered by hand as JSON whose
 * value is the lowercase string "true" or "false", not a JSON boolean.
 */
using JetBrains.Annotations;

namespace DrumsScripts.Config
{
  [System.Serializable]
  public class ConfigSlideStorageContainer
  {
    public readonly string ConfigSlideKey;
    public readonly bool HideSlideValue;

    public ConfigSlideStorageContainer(bool hideSlideValue)
    {
      ConfigSlideKey = "fourth_slide_disabled";
      HideSlideValue = hideSlideValue;
    }

    [CanBeNull]
    public string GetConfigAsJsonString()
    {
      if (ConfigSlideKey == null)
      {
        return null;
      }

      return "{\"key\":\"" + ConfigSlideKey + "\", \"value\":\"" + HideSlideValue.ToString().ToLower() + "\"}";
    }
  }
}
