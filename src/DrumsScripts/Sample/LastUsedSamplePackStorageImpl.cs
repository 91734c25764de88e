/*
 * Keeps the last chosen sample pack as its integer enum value in a text file under the app's
 * persistent data path. Reading falls back to SamplePackId.Undefined when the file is missing, its
 * content is not an integer, or the integer is not a defined SamplePackId value.
 */
using System;
using System.IO;
using UnityEngine;

namespace DrumsScripts.Sample
{
    public class LastUsedSamplePackStorageImpl : LastUsedSamplePackStorage
    {
        private static readonly string LastUsedSamplePackIdFilePath =
            Application.persistentDataPath + "/" + "last-used-sample-pack";

        public SamplePackId ReadLastUsedSamplePackId()
        {
            if (!File.Exists(LastUsedSamplePackIdFilePath))
            {
                return SamplePackId.Undefined;
            }

            string content = File.ReadAllText(LastUsedSamplePackIdFilePath).Trim();
            int value;
            // Enum.IsDefined rejects integers that parse but name no pack, such as values left
            // from removed packs.
            if (!int.TryParse(content, out value) || !Enum.IsDefined(typeof(SamplePackId), value))
            {
                return SamplePackId.Undefined;
            }

            return (SamplePackId) value;
        }

        public void WriteLastUsedSamplePackId(SamplePackId lastUsedSamplePackId)
        {
            File.WriteAllText(LastUsedSamplePackIdFilePath, ((int) lastUsedSamplePackId).ToString());
        }
    }
}
