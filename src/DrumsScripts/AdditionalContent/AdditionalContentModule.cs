/*
 * Wires up an additional content provider from new file-backed storage and a sheet downloader
 * built on the given job executor and event manager.
 */
using System.Runtime.Serialization.Formatters.Binary;
using DrumsScripts.Async;
using DrumsScripts.Event;
using DrumsScripts.Sheet;
using UnityEngine;

namespace DrumsScripts.AdditionalContent
{
    public class AdditionalContentModule
    {
        public AdditionalContentModule()
        {

        }

        /// <summary>
        /// Each call builds fresh storage, downloader and provider instances, so providers from
        /// separate calls share no in-memory state.
        /// </summary>
        public AdditionalContentProvider ProvideAdditionalContentProvider(AsyncJobExecutor asyncJobExecutor,
                                                                          EventManager eventManager)
        {
            AdditionalContentProviderStorageImpl storage = new AdditionalContentProviderStorageImpl();
            ExternalSheetDownloaderImpl sheetDownloader = new ExternalSheetDownloaderImpl(asyncJobExecutor, eventManager);

            return new AdditionalContentProviderImpl(storage, sheetDownloader);
        }

    }

}
