/*
 * Holds the additional-content config parsed from JSON by Unity's JsonUtility, which fills the
 * private serialized fields by their names (configVersion, sheetOrder, newSheets). The getters
 * return those fields directly, including the list instances themselves.
 */
using DrumsScripts.Common;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.AdditionalContent
{
    [Serializable]
    public class RawConfig
    {
        [UsedImplicitly]
        [SerializeField]
        private string configVersion;
        [UsedImplicitly]
        [SerializeField]
        private List<string> sheetOrder;
        [UsedImplicitly]
        [SerializeField]
        private List<string> newSheets;

        public string GetConfigVersion()
        {
            return configVersion;
        }

        public List<string> GetSheetIdOrder()
        {
            return sheetOrder;
        }

        public List<string> GetNewSheetIds()
        {
            return newSheets;
        }

        /// <summary>
        /// A null string fails the precondition check before any parsing.
        /// </summary>
        public static RawConfig MapDataToRawConfig(string rawConfigStr)
        {
            Precondition.CheckNotNull(rawConfigStr);
            return JsonUtility.FromJson<RawConfig>(rawConfigStr);
        }
    }
}
