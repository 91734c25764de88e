/*
 * Keeps the last chosen difficulty in memory and in a 4-byte file under the app's persistent data
 * path. The constructor loads it once. It falls back to Easy when the file is missing or not
 * exactly one int long, and throws on any stored index other than 0, 1 or 2. Setting writes the
 * file only when the value actually changes, and reports whether it did.
 */
using System;
using System.IO;
using DrumsScripts.Sheet;
using UnityEngine;

namespace DrumsScripts.DifficultySelection
{
    public class DifficultySelectionStorageFile : DifficultySelectionStorage
    {
        /// <summary>
        /// These indices are the on-disk format; changing them would misread files already saved.
        /// </summary>
        private const int IndexEasySelected = 0;
        private const int IndexMediumSelected = 1;
        private const int IndexHardSelected = 2;

        private static readonly string DifficultySelectedDataPath =
            Application.persistentDataPath + "/difficulty-selected";

        private SheetDifficulty _lastDifficultySelected;

        public DifficultySelectionStorageFile()
        {
            // Any value other than the three indices throws here, so a 4-byte file holding another
            // number stops construction.
            int indexDifficultySelected = ReadIndexDifficultySelected(DifficultySelectedDataPath);

            switch (indexDifficultySelected)
            {
                case IndexEasySelected:
                    _lastDifficultySelected = SheetDifficulty.Easy;
                    break;

                case IndexMediumSelected:
                    _lastDifficultySelected = SheetDifficulty.Medium;
                    break;

                case IndexHardSelected:
                    _lastDifficultySelected = SheetDifficulty.Hard;
                    break;

                default:
                    throw new Exception("Index not supported: " + indexDifficultySelected);
            }
        }

        public SheetDifficulty GetLastSheetDifficultySelected()
        {
            return _lastDifficultySelected;
        }

        /// <summary>
        /// Returns false without touching the file when the difficulty is unchanged. Otherwise it
        /// updates memory, writes the mapped index and returns true; for example, Easy to Hard
        /// writes 2.
        /// </summary>
        public bool SetLastSheetDifficultySelected(SheetDifficulty sheetDifficulty)
        {
            if (_lastDifficultySelected == sheetDifficulty)
            {
                return false;
            }

            _lastDifficultySelected = sheetDifficulty;

            int indexDifficultySelected;
            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    indexDifficultySelected = IndexEasySelected;
                    break;
                case SheetDifficulty.Medium:
                    indexDifficultySelected = IndexMediumSelected;
                    break;

                case SheetDifficulty.Hard:
                    indexDifficultySelected = IndexHardSelected;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("sheetDifficulty", sheetDifficulty, null);
            }

            WriteIndexDifficultySelected(DifficultySelectedDataPath, indexDifficultySelected);
            return true;
        }

        /// <summary>
        /// A file of any length other than sizeof(int), 4 bytes, is treated like a missing file and
        /// yields Easy. A 4-byte file is read as an Int32 and checked by the constructor.
        /// </summary>
        private static int ReadIndexDifficultySelected(string dataPath)
        {
            if (!File.Exists(dataPath))
            {
                return IndexEasySelected;
            }

            using (FileStream fileStream = File.OpenRead(dataPath))
            {
                if (fileStream.Length != sizeof(int))
                {
                    return IndexEasySelected;
                }

                using (BinaryReader reader = new BinaryReader(fileStream))
                {
                    return reader.ReadInt32();
                }
            }
        }

        /// <summary>
        /// File.Create replaces any existing file, and BinaryWriter writes the int as exactly 4
        /// bytes, matching the length check on read.
        /// </summary>
        private static void WriteIndexDifficultySelected(string dataPath, int indexDifficultySelected)
        {
            using (FileStream fileStream = File.Create(dataPath))
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
                writer.Write(indexDifficultySelected);
            }
        }
    }
}
