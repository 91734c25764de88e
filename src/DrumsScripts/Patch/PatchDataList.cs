/*
 * Asset listing patches. ExtractSheet concatenates the sheets of every patch in list order, and
 * each patch builds its sheets on the first request.
 */
using System.Collections.Generic;
using DrumsScripts.Sheet;
using UnityEngine;

namespace DrumsScripts.Patch
{
    [CreateAssetMenu(fileName = "patch-data-list", menuName = "BRAROTIADrum/PatchDataList")]
    public class PatchDataList : ScriptableObject
    {
        public List<PatchData> Patches;

        public static List<Sheet.Sheet> ExtractSheet(PatchDataList patchDataList)
        {
            var patches = patchDataList.Patches;
            var sheets = new List<Sheet.Sheet>();

            foreach (PatchData patchData in patches)
            {
                // Each call to GetSheets returns its own copy, so the combined list shares no list
                // instance with the patch caches.
                sheets.AddRange(patchData.GetSheets());
            }

            return sheets;
        }
    }
}
