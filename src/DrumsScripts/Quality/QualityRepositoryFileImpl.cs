/*
 * Keeps the chosen quality in memory and in a small binary file under the persistent data path,
 * stored as the string "low" or "high". The constructor reads the file once; SetQuality updates
 * memory and rewrites the file only when the value changes. A missing file, an unexpected record
 * byte or an unknown string all give a null quality.
 */
using System;
using System.IO;
using UnityEngine;

namespace DrumsScripts.Quality
{
    public class QualityRepositoryFileImpl : QualityRepository
    {
        private static readonly string QualityDataPath =
            Application.persistentDataPath + "/quality";

        private const string KeyLow = "low";
        private const string KeyHigh = "high";

        // Record types of the stored file layout (a single root string).
        private const byte RecordStreamHeader = 0;
        private const byte RecordObjectString = 6;
        private const byte RecordMessageEnd = 11;

        /// <summary>
        /// Null when nothing valid was stored; the nullable comparison in SetQuality treats null as
        /// different from any quality, so the first set always writes the file.
        /// </summary>
        private Quality? _deviceQuality;

        public QualityRepositoryFileImpl()
        {
            string qualityToString = ReadQuality(QualityDataPath);
            _deviceQuality = StringToQuality(qualityToString);
        }

        public Quality? GetQuality()
        {
            return _deviceQuality;
        }

        public void SetQuality(Quality quality)
        {
            if (quality == _deviceQuality)
            {
                return;
            }

            _deviceQuality = quality;

            string qualityToString = QualityToString(quality);
            WriteQuality(QualityDataPath, qualityToString);
        }

        private static string ReadQuality(string dataPath)
        {
            if (!File.Exists(dataPath))
            {
                return string.Empty;
            }

            using (var reader = new BinaryReader(File.OpenRead(dataPath)))
            {
                if (reader.ReadByte() != RecordStreamHeader)
                {
                    return string.Empty;
                }

                // Root id, header id, major and minor version.
                reader.ReadBytes(16);

                // The 16 bytes skipped before this check are the four Int32 values that
                // WriteQuality writes after the header byte.
                if (reader.ReadByte() != RecordObjectString)
                {
                    return string.Empty;
                }

                // Object id.
                reader.ReadInt32();
                // BinaryReader reads back the length-prefixed string written by
                // BinaryWriter.Write(string).
                return reader.ReadString();
            }
        }

        private static void WriteQuality(string dataPath, string quality)
        {
            using (var writer = new BinaryWriter(File.Create(dataPath)))
            {
                writer.Write(RecordStreamHeader);
                // Integer literals are written as 4-byte Int32 values, giving the 16 bytes that
                // ReadQuality skips.
                writer.Write(1);
                writer.Write(-1);
                writer.Write(1);
                writer.Write(0);

                writer.Write(RecordObjectString);
                // Object id, which ReadQuality reads and discards before the string.
                writer.Write(1);
                writer.Write(quality);

                writer.Write(RecordMessageEnd);
            }
        }

        private static Quality? StringToQuality(string key)
        {
            // Matching is exact and case-sensitive; any other string yields null, so a failed read
            // leaves no stored quality.
            switch (key)
            {
                case KeyLow:
                    return Quality.Low;
                case KeyHigh:
                    return Quality.High;
            }

            return null;
        }

        private static string QualityToString(Quality deviceQuality)
        {
            switch (deviceQuality)
            {
                case Quality.Low:
                    return KeyLow;
                case Quality.High:
                    return KeyHigh;
                default:
                    throw new ArgumentOutOfRangeException("deviceQuality", deviceQuality, null);
            }
        }
    }
}
