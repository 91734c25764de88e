/*
 * Serializable pair of a test key and the selected variation. It is stored by the persistent
 * variation storage and can be rendered as a JSON array with one element.
 */
using System;
using UnityEngine;

namespace DrumsScripts.OnBoarding
{
    [Serializable]
    public class VariationStorageContainer
    {
        public string AbTestKey;
        public string SelectedVariation;

        public VariationStorageContainer(string abTestKey, string selectedVariation)
        {
            AbTestKey = abTestKey;
            SelectedVariation = selectedVariation;
        }

        public string GetVariationAsJsonString()
        {
            // If either field is null, the result is null rather than partial JSON.
            if (AbTestKey == null || SelectedVariation == null)
            {
                return null;
            }

            // For example, key "k" and variation "b" give [{"abtest_key":"k", "variation":"b"}].
            // The values are inserted as they are.
            return "[{\"abtest_key\":\"" + AbTestKey + "\", \"variation\":\"" + SelectedVariation + "\"}]";
        }
    }
}
