/*
 * Loads localized strings from JSON text resources named after the system language and looks keys
 * up with an English fallback. LocalizationData and LocalizationItem are the serializable shapes
 * that JsonUtility fills. The Translate extension routes any string through the application's
 * LocalizationManager.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalizationData
{
	public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
	public string key;
	public string value;
}

namespace DrumsScripts.i18n
{
    public static class StringExtensions
    {
        /// <summary>
        /// Spaces and newlines are trimmed from both ends before lookup, so a missing key comes
        /// back trimmed. With no manager, the original string is returned unchanged.
        /// </summary>
        public static string Translate(this string str)
        {
            LocalizationManager localization = ApplicationPackage.ApplicationGraph.GetLocalizationManager();
            return localization != null ? localization.GetLocalizedValue(str.Trim(new char[] {' ', '\n'})) : str;
        }
    }
    public class LocalizationManagerImpl : LocalizationManager
    {
        private Dictionary<string, string> _localizedText;
        private Dictionary<string, string> _defaultlocalizedText;
        
        public LocalizationManagerImpl()
        {
            LoadLocalizedText(Application.systemLanguage);
        }

        /// <summary>
        /// The resource path is "i18n/" followed by the enum name, for example i18n/French for
        /// SystemLanguage.French.
        /// </summary>
        private void LoadLocalizedText(SystemLanguage language)
        {
            _localizedText = new Dictionary<string, string>();
            _defaultlocalizedText = new Dictionary<string, string>();
            
            var txtAsset = Resources.Load("i18n/" + language) as TextAsset;
            if (txtAsset)
            {
                string dataAsJson = txtAsset.text;
                var loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

                // Dictionary.Add throws on a duplicate key, so each key may appear only once per
                // file.
                for (var i = 0; i < loadedData.items.Length; i++)
                    _localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);                

                // For English, both fields refer to the same dictionary. Otherwise the English
                // file, if present, fills the fallback table.
                if(language == SystemLanguage.English)
                {
                    _defaultlocalizedText = _localizedText;
                }
                else
                {
                    var txtAssetDefault = Resources.Load("i18n/" + SystemLanguage.English) as TextAsset;
                    if (txtAssetDefault)
                    {
                        string dataAsJsonDefault = txtAssetDefault.text;
                        var loadedDataDefault = JsonUtility.FromJson<LocalizationData>(dataAsJsonDefault);

                        foreach (var item in loadedDataDefault.items)
                            _defaultlocalizedText.Add(item.key, item.value);
                    }
                }
            }
            else
            {
                // A missing non-English file falls back by loading English as the primary
                // language, which resets both tables. If English is also missing, both tables stay
                // empty.
                if (language != SystemLanguage.English)
                {
                    Debug.LogWarning("Cannot find file! Using English");
                    
                    //Load English by default
                    LoadLocalizedText(SystemLanguage.English);
                }
                else
                {
                    // English file not found!
                    Debug.LogWarning("Cannot find file!");
                }
            }
        }

        /// <summary>
        /// Looks in the current language, then in English, and finally returns the key itself, so
        /// an unknown key never throws.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            if (_localizedText.ContainsKey(key))
            {
                return _localizedText[key];
            }
            return _defaultlocalizedText.ContainsKey(key) ? _defaultlocalizedText[key] : key;
        }
    }
}
