/*
 * Persists the sheet ID order and the new sheet IDs as two binary-serialized string lists in the
 * app's persistent data folder. Reads fall back to a new empty list when a file is absent, and
 * writes replace a file's whole content. CleanStorage removes both files, so the next reads return
 * empty lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace DrumsScripts.AdditionalContent
{
    public class AdditionalContentProviderStorageImpl : AdditionalContentProviderStorage
    {
        /// <summary>
        /// Both paths are built once, when the class is first used, from Unity's persistent data
        /// path.
        /// </summary>
        private static readonly string SheetIdsOrderDataPath = Application.persistentDataPath + "/sheets_order";
        private static readonly string NewSheetIdsDataPath = Application.persistentDataPath + "/new_sheet_ids";
        
        public AdditionalContentProviderStorageImpl()
        {
            
        }

        public List<string> ReadSheetIdsOrder()
        {
            return ReadSheetIdsOrderInternal();
        }

        public void WriteSheetIdsOrder(List<string> sheetIds)
        {
            WriteSheetIdsOrderInternal(sheetIds);
        }
        
        public List<string> ReadNewSheetIds()
        {
            return ReadNewSheetIdsInternal();
        }

        public void WriteNewSheetIds(List<string> newSheetIds)
        {
            WriteNewSheetIdsInternal(newSheetIds);
        }

        public void CleanStorage()
        {
            // Each file is checked before deletion, so cleaning storage that is already empty does
            // nothing.
            if (File.Exists(SheetIdsOrderDataPath))
            {
                File.Delete(SheetIdsOrderDataPath);
            }
            if (File.Exists(NewSheetIdsDataPath))
            {
                File.Delete(NewSheetIdsDataPath);
            } 
        }

        private static List<string> ReadSheetIdsOrderInternal()
        {
            // A missing file yields an empty list, which callers such as the provider keep and
            // modify directly.
            if (!File.Exists(SheetIdsOrderDataPath))
            {
                return new List<string>();
            }
            
            using (FileStream stream = File.OpenRead(SheetIdsOrderDataPath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return (List<string>)formatter.Deserialize(stream);
            }
        }

        private static void WriteSheetIdsOrderInternal(List<string> sheetIds)
        {
            // File.Create truncates an existing file, so the list written here fully replaces the
            // previous one.
            using (FileStream stream = File.Create(SheetIdsOrderDataPath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, sheetIds);
            }
        }

        private static List<string> ReadNewSheetIdsInternal()
        {
            if (!File.Exists(NewSheetIdsDataPath))
            {
                return new List<string>();
            }
            
            // Uses the same format as the order file; the cast assumes the file holds a serialized
            // List<string>.
            using (FileStream stream = File.OpenRead(NewSheetIdsDataPath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return (List<string>)formatter.Deserialize(stream);
            }
        }

        private static void WriteNewSheetIdsInternal(List<string> sheetIds)
        {
            using (FileStream stream = File.Create(NewSheetIdsDataPath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, sheetIds);
            }
        }
    }
}
