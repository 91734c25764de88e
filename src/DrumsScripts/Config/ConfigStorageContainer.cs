/*
 * Serializable pair of a fixed key and a boolean, written by hand as a JSON object whose value is
 * a quoted "true" or "false".
 */
using JetBrains.Annotations;

namespace DrumsScripts.Config
{
  [System.Serializable]
  public class ConfigStorageContainer
  {
    public readonly string ConfigKey;
    public readonly bool Value;

    public ConfigStorageContainer(bool value)
    {
      ConfigKey = "free_user";
      Value = value;
    }

    [CanBeNull]
    public string GetConfigAsJsonString()
    {
      if (ConfigKey == null)
      {
        return null;
      }

      return "{\"key\":\"" + ConfigKey + "\", \"value\":\"" + Value.ToString().ToLower() + "\"}";
    }
  }
}
