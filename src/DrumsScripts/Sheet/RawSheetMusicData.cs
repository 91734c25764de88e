/*
 * Editor asset that pairs one sheet id with the three difficulty files Sheet parses;
 * EnsureDataAreValid checks only that the id is present and does not look at the files.
 */
using System;
using DrumsScripts.Common;
using UnityEngine;

namespace DrumsScripts.Sheet
{
    [CreateAssetMenu(fileName = "RawSheetMusic.asset", menuName = "BRAROTIADrum/RawSheetMusicData")]
    public class RawSheetMusicData : ScriptableObject
    {
        public TextAsset EasySheetMusicFile;
        public TextAsset MediumSheetMusicFile;
        public TextAsset HardSheetMusicFile;
        public string SheetMusicId;

        public void EnsureDataAreValid()
        {
            if (string.IsNullOrEmpty(SheetMusicId))
            {
                throw new ArgumentException("Sheet music ID is missing");
            }
        }
    }
}
