/*
 * Creates one random GUID per installation and stores it with BinaryFormatter in a file under
 * persistentDataPath; later launches read it back. The constructor does this once, and
 * GetInstallationId returns the cached value. If the file is missing, a new ID is generated and
 * written.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

namespace BRAROTIA.GameEvent
{
    public class InstallationIdProvider
    {
        private static readonly string InstallationIdFilePath = Application.persistentDataPath + "/game_event_iid.dat";
        private readonly string _installationId;

        internal InstallationIdProvider()
        {
            _installationId = GetOrGenerateInstallationId();
        }

        internal string GetInstallationId()
        {
            return _installationId;
        }

        private static string GetOrGenerateInstallationId()
        {
            if (File.Exists(InstallationIdFilePath))
            {
                using (FileStream file = File.OpenRead(InstallationIdFilePath))
                {
                    // The binder is built with no allowed types, so any type it is asked to bind
                    // makes the read throw. Nothing here catches, so exceptions reach the
                    // constructor's caller.
                    BinaryFormatter bf = new BinaryFormatter { Binder = new AllowListSerializationBinder() };
                    return (string) bf.Deserialize(file);
                }
            }

            // The default Guid format is 32 hex digits in hyphen-separated groups, 36 characters
            // in all.
            string installationId = Guid.NewGuid().ToString();

            using (FileStream file = File.Create(InstallationIdFilePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(file, installationId); //NOSONAR
            }

            return installationId;
        }
    }
}
