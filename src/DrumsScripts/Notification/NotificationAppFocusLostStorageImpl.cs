using System.IO;
using UnityEngine;

namespace DrumsScripts.Notification
{
    /// <summary>
    /// Storage holder to know when the application lost focus for the first time, and when OnBoarding is
    /// completed
    /// </summary>
    public class NotificationAppFocusLostStorageImpl : NotificationAppFocusLostStorage
    {
        /// <summary>
        /// Name of the file to store information about whether the application
        /// lost focus before OnBoarding has been completed.
        /// </summary>
        public static readonly string StorageAppLostFocusOnceBeforeOnBoardingEndFileDataPath =
            Application.persistentDataPath + "/notification-app-focus-lost-before-on-boarding-end";

        /// <summary>
        /// Name of the file to store information about whether the application
        /// lost focus after OnBoarding has been completed.
        /// </summary>
        public static readonly string StorageAppLostFocusOnceAfterOnBoardingEndFileDataPath =
            Application.persistentDataPath + "/notification-app-focus-lost-after-on-boarding-end";
        
        /// <summary>
        /// Whether the application lost focus once after the OnBoarding has been completed.
        /// </summary>
        private bool _appLostFocusOnceAfterOnBoardingEnd;
        
        /// <summary>
        /// Whether the application lost focus once before the OnBoarding has been completed.
        /// </summary>
        private bool _appLostFocusOnceBeforeOnBoardingEnd;

        public bool HasAppLostFocusOnceBeforeOnBoardingEnd()
        {
            if (_appLostFocusOnceBeforeOnBoardingEnd)
            {
                return true;
            }
            
            return ReadHasAppLostFocusOnceBeforeOnBoardingEnd(StorageAppLostFocusOnceBeforeOnBoardingEndFileDataPath);
        }

        public void MarkAppFocusLostBeforeOnBoardingEnd()
        {
            if (_appLostFocusOnceBeforeOnBoardingEnd)
            {
                return;
            }
            
            WriteHasAppLostFocusOnceBeforeOnBoardingEnd(StorageAppLostFocusOnceBeforeOnBoardingEndFileDataPath, true);
        }

        public bool HasAppLostFocusOnceAfterOnBoardingEnd()
        {
            if (_appLostFocusOnceAfterOnBoardingEnd)
            {
                return true;
            }
            
            return ReadHasAppLostFocusOnceAfterOnBoardingEnd(StorageAppLostFocusOnceAfterOnBoardingEndFileDataPath);
        }

        public void MarkAppFocusLostAfterOnBoardingEnd()
        {
            if (_appLostFocusOnceAfterOnBoardingEnd)
            {
                return;
            }
            
            WriteHasAppLostFocusOnceAfterOnBoardingEnd(StorageAppLostFocusOnceAfterOnBoardingEndFileDataPath, true);
        }
        
        
        /// <summary>
        /// Read whether the application lost focus once before the OnBoarding has ended from Disk.
        /// </summary>
        /// <param name="dataPath">
        /// Path to look up value has
        /// </param>
        /// <returns>
        /// The stored value, or the in-memory value when nothing was stored.
        /// </returns>
        private bool ReadHasAppLostFocusOnceBeforeOnBoardingEnd(string dataPath)
        {
            if (!File.Exists(dataPath))
            {
                return _appLostFocusOnceBeforeOnBoardingEnd;
            }
            
            using (FileStream fileStream = File.OpenRead(dataPath))
            using (var binaryReader = new BinaryReader(fileStream))
            {
                var hasAppLostFocus = fileStream.Length > 0 && binaryReader.ReadBoolean();
                _appLostFocusOnceBeforeOnBoardingEnd = hasAppLostFocus;
                return hasAppLostFocus;
            }
        }

        /// <summary>
        /// Store disk whether or not the application lost focus before the OnBoarding has ended.
        /// </summary>
        /// <param name="dataPath">
        /// Path to look up value has
        /// </param>
        /// <param name="firstAppFocusLost">
        /// Whether this is the first app focus lost event before OnBoarding has ended or not
        /// </param>
        private void WriteHasAppLostFocusOnceBeforeOnBoardingEnd(string dataPath, bool firstAppFocusLost)
        {
            _appLostFocusOnceBeforeOnBoardingEnd = firstAppFocusLost;
            
            using (FileStream fileStream = File.Create(dataPath))
            using (var binaryWriter = new BinaryWriter(fileStream))
            {
                binaryWriter.Write(firstAppFocusLost);
            }
        }
        
        
        /// <summary>
        /// Read whether the application lost focus once after the OnBoarding has ended from Disk.
        /// </summary>
        /// <param name="dataPath">
        /// Path to look up value has
        /// </param>
        /// <returns>
        /// The stored value, or the in-memory value when nothing was stored.
        /// </returns>
        private bool ReadHasAppLostFocusOnceAfterOnBoardingEnd(string dataPath)
        {
            if (!File.Exists(dataPath))
            {
                return _appLostFocusOnceAfterOnBoardingEnd;
            }
            
            using (FileStream fileStream = File.OpenRead(dataPath))
            using (var binaryReader = new BinaryReader(fileStream))
            {
                var hasAppLostFocus = fileStream.Length > 0 && binaryReader.ReadBoolean();
                _appLostFocusOnceAfterOnBoardingEnd = hasAppLostFocus;
                return hasAppLostFocus;
            }
        }

        /// <summary>
        /// Store disk whether or not the application lost focus after the OnBoarding has ended.
        /// </summary>
        /// <param name="dataPath">
        /// Path to look up value has
        /// </param>
        /// <param name="firstAppFocusLost">
        /// Whether this is the first app focus lost event after OnBoarding has ended or not
        /// </param>
        private void WriteHasAppLostFocusOnceAfterOnBoardingEnd(string dataPath, bool firstAppFocusLost)
        {
            _appLostFocusOnceAfterOnBoardingEnd = firstAppFocusLost;
            
            using (FileStream fileStream = File.Create(dataPath))
            using (var binaryWriter = new BinaryWriter(fileStream))
            {
                binaryWriter.Write(firstAppFocusLost);
            }
        }
    }
}
