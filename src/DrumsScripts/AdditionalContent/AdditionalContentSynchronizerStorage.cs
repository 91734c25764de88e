/*
 * Persists sync bookkeeping: the current config version string, the time of the last successful
 * sync, and the app version at that sync.
 */
using System;

namespace DrumsScripts.AdditionalContent
{
    public interface AdditionalContentSynchronizerStorage
    {
        string ReadCurrentConfigVersion();
        void WriteCurrentConfigVersion(string version);

        void WriteLastSuccessfulSyncUtcTime(DateTime lastSuccessfulSyncTime);
        DateTime ReadLastSuccessfulSyncUtcTime();

        void WriteLastSuccessfulSyncAppVersion(string appVersion);
        string ReadLastSuccessfulSyncAppVersion();
    }
}
