/*
 * Keeps the "unlock dialog shown" flag in a small text file under Unity's persistent data path, so
 * it survives restarts. The constructor reads the file once and caches the result in _shown. After
 * that, IsShown reads only the cache, and MarkShown writes to disk only the first time it turns
 * the flag on. The file holds one integer. A missing file means nothing has been shown, 1 or 2
 * mean shown, and any other integer makes the constructor throw.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace DrumsScripts.UnlockDialog
{
        public class UnlockDialogStorageFile : UnlockDialogStorage
        {
                /// <summary>
                /// Built once per process from Application.persistentDataPath, giving a fixed file
                /// named "unlock-dialog-shown" in that folder.
                /// </summary>
                private static readonly string UnlockDialogShownDataPath = Application.persistentDataPath + "/unlock-dialog-shown";
                
                private const int IndexNothingShown = 0;
                private const int IndexMediumShown = 1;
                private const int IndexHardShown = 2;
                private bool _shown;

                public UnlockDialogStorageFile()
                {
                        // This is the only read of the file, so if another writer changes it
                        // later, this instance does not see the change.
                        var indexMediumHardUnlockDialogDisplayed = ReadIndexShown(UnlockDialogShownDataPath);

                        switch (indexMediumHardUnlockDialogDisplayed)
                        {
                                case IndexNothingShown:
                                        _shown = false;
                                        break;
                                case IndexMediumShown:
                                case IndexHardShown:
                                        _shown = true;
                                        break;
                                default:
                                        // Construction fails for any other integer, for example a
                                        // file containing "3", so no storage object is created.
                                        throw new Exception("Unknown index read. Index: " + indexMediumHardUnlockDialogDisplayed);
                        }
                }

                public bool IsShown()
                {
                        return _shown;
                }

                public void MarkShown()
                {
                        // We already wrote '_shown = true' to the disk,
                        // don't need to write again.
                        if (_shown)
                        {
                                return;
                        }

                        _shown = true;
                        // Always writes IndexHardShown ("2"). IndexMediumShown is only ever
                        // accepted on read.
                        WriteIndexShown(UnlockDialogShownDataPath, IndexHardShown);
                }
                
                private static int ReadIndexShown(string dataPath)
                {
                        if (!File.Exists(dataPath))
                        {
                                return IndexNothingShown;
                        }

                        int indexShown;
                        // Trim accepts surrounding whitespace such as a trailing newline, and the
                        // invariant culture keeps parsing the same under any device locale.
                        if (int.TryParse(File.ReadAllText(dataPath).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out indexShown))
                        {
                                return indexShown;
                        }

                        // A file in another format is only ever written once the dialog was shown.
                        return IndexHardShown;
                }

                private static void WriteIndexShown(string dataPath, int indexShown)
                {
                        File.WriteAllText(dataPath, indexShown.ToString(CultureInfo.InvariantCulture));
                }
        }
}
