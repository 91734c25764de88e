/*
 * Keeps two configuration objects in memory and mirrors each one to its own JSON file under the
 * app's persistent data folder. The constructor loads each file once. When a file is missing,
 * fails to parse as JSON or holds null, a container with false is used instead. Saves replace the
 * cached object and overwrite the file, and the getters return only the cached objects without
 * rereading disk.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace DrumsScripts.Config
{
    public class ConfigStoragePersistent : ConfigStorage
    {
        /// <summary>
        /// The paths are built once, when the type is first used.
        /// </summary>
        private static readonly string ConfigStorageDataPath = Application.persistentDataPath + "/config-storage";
        private static readonly string ConfigSlideStorageDataPath = Application.persistentDataPath + "/config-slide-storage";
        
        private ConfigStorageContainer _userConfig;
        private ConfigSlideStorageContainer _configSlide;
        
        public ConfigStoragePersistent()
        {
            if (!File.Exists (ConfigStorageDataPath))
            {
                _userConfig = new ConfigStorageContainer(false);
            }
            else
            {
                _userConfig = ReadConfig<ConfigStorageContainer>(ConfigStorageDataPath) ?? new ConfigStorageContainer(false);
            }
            
            if (!File.Exists (ConfigSlideStorageDataPath))
            {
                _configSlide = new ConfigSlideStorageContainer(false);
            }
            else
            {
                _configSlide = ReadConfig<ConfigSlideStorageContainer>(ConfigSlideStorageDataPath) ?? new ConfigSlideStorageContainer(false);
            }
        }

        public void SaveConfig(ConfigStorageContainer config)
        {
            _userConfig = config;
            // The whole file is overwritten on every save.
            File.WriteAllText(ConfigStorageDataPath, JsonConvert.SerializeObject(config));
        }
        
        public void SaveConfig(ConfigSlideStorageContainer config)
        {
            _configSlide = config;
            File.WriteAllText(ConfigSlideStorageDataPath, JsonConvert.SerializeObject(config));
        }

        public ConfigStorageContainer GetUserConfig()
        {
            return _userConfig;
        }
        
        public ConfigSlideStorageContainer GetSlideConfig ()
        {
            return _configSlide;
        }

        private static T ReadConfig<T>(string path) where T : class
        {
            try
            {
                // Only JSON parse failures become null; file read errors still reach the
                // constructor.
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
