/*
 * ScriptableObject asset holding one patch: a version number and two parallel lists, where entry i
 * of RawSheetMusicDatas and entry i of RawSheetConfigs together describe sheet i. On its first
 * call, GetSheets builds Sheet objects from these pairs through LazyLoad and caches them in fields
 * that are not serialized. It returns a new list each time, so adding to or removing from the
 * result leaves the cache unchanged.
 */
using System.Collections.Generic;
using DrumsScripts.Sheet;
using DrumsScripts.Sheet.Parser;
using UnityEngine;

namespace DrumsScripts.Patch
{
    [CreateAssetMenu(fileName = "patch-data-v-x", menuName = "BRAROTIADrum/PatchData")]
    public class PatchData : ScriptableObject
    {
        public int Version;
        public List<RawSheetMusicData> RawSheetMusicDatas;
        public List<RawSheetConfig> RawSheetConfigs;

        public int GetVersion()
        {
            return Version;
        }

        public List<Sheet.Sheet> GetSheets()
        {
            LazyLoad();

            // The Sheet objects themselves are shared with the cache; only the list is new.
            return new List<Sheet.Sheet>(_sheets);
        }

        /// <summary>
        /// These fields are excluded from serialization, so the built sheets are never saved into
        /// the asset.
        /// </summary>
        [System.NonSerialized] private bool _loaded;
        [System.NonSerialized] private List<Sheet.Sheet> _sheets;
        private void LazyLoad()
        {
            if (_loaded)
            {
                return;
            }

            // For example, 3 music datas and 2 configs log an error and yield an empty list.
            // Because _loaded stays false, every later call rebuilds, logs again and returns
            // empty.
            if (RawSheetMusicDatas.Count != RawSheetConfigs.Count)
            {
                var errorString = "Error, wrong patch. RawSheetMusicDatas.Count(" + RawSheetMusicDatas.Count + ") != RawSheetConfigs.Count(" + RawSheetConfigs.Count + ")";
                Debug.LogError(errorString);

                _sheets = new List<Sheet.Sheet>();
                return;
            }

            int numberOfSheets = RawSheetMusicDatas.Count;

            _sheets = new List<Sheet.Sheet>(numberOfSheets);

            for (var index = 0; index < numberOfSheets; index++)
            {
                RawSheetMusicData rawSheetMusicData = RawSheetMusicDatas[index];
                RawSheetConfig rawSheetConfig = RawSheetConfigs[index];

                Sheet.Sheet sheet = Sheet.Sheet.GetSheetMusicForRawSheetMusicData(rawSheetMusicData, rawSheetConfig);
                _sheets.Add(sheet);
            }

            // This is set only after every pair has been converted, so an exception thrown by a
            // conversion leaves the next call to start over.
            _loaded = true;
        }
    }
}
