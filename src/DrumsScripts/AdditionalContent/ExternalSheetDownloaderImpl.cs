/*
 * Produces an ExternalSheet with local audio file paths for each requested sheet, downloading and
 * unzipping any sheet whose folder under persistentDataPath/Sheet/ is missing. GetExternalSheet
 * splits the sheets into those already on disk and those to download. If none need downloading it
 * answers the callback at once; otherwise it hands a coroutine to the AsyncJobExecutor. That
 * coroutine fetches each zip in turn, extracts it into the sheet's folder, deletes every sheet
 * folder not in the resulting list, and reports an overall success flag with the sheets it has.
 * Timeout and download errors go both to the Unity log and to the EventManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.Async;
using DrumsScripts.Common;
using DrumsScripts.Event;
using DrumsScripts.Sheet;
using Ionic.Zip;
using UnityEngine;
using UnityEngine.Networking;

namespace DrumsScripts.AdditionalContent
{
    public class ExternalSheetDownloaderImpl : ExternalSheetDownloader
    {
        /// <summary>
        /// Upper bound for polling a request: the loop adds 0.25 per wait, so a request gets at
        /// most 24 waits before it counts as timed out.
        /// </summary>
        private const int WaitRequestTimeout = 6; //Seconds
        private readonly string _sheetDirectoryPath;
        private readonly AsyncJobExecutor _asyncJobExecutor;
        private readonly EventManager _eventManager;

        public ExternalSheetDownloaderImpl(AsyncJobExecutor asyncJobExecutor, EventManager eventManager)
        {
                Precondition.CheckNotNull(asyncJobExecutor);
                Precondition.CheckNotNull(eventManager);
                _asyncJobExecutor = asyncJobExecutor;
                // The path ends with "/" so appending a sheet id gives that sheet's folder; for
                // example, .../Sheet/ plus id 42 gives .../Sheet/42.
                _sheetDirectoryPath = Application.persistentDataPath + "/Sheet/";
                _eventManager = eventManager;
        }

        public void GetExternalSheet(List<Sheet.Sheet> sheets, Action<bool, List<ExternalSheet>> callback)
        {
                var externalSheets = new List<ExternalSheet>();
                var sheetToDownload = new List<Sheet.Sheet>();

                var sheetsCount = sheets.Count;
                for (int i = 0; i < sheetsCount; i++)
                {
                        Sheet.Sheet sheet = sheets[i];
                        // Only the folder's existence is checked, and an existing folder is taken
                        // as a complete sheet; this relies on failed extractions deleting their
                        // folder.
                        string sheetPath = _sheetDirectoryPath + sheet.GetId();
                        if (System.IO.Directory.Exists(sheetPath))
                        {
                                externalSheets.Add(GenerateExternalSheet(sheetPath, sheet));
                        }
                        else
                        {
                                sheetToDownload.Add(sheet);
                        }
                }

                // Nothing to fetch: the callback runs synchronously with true, and no old folders
                // are pruned on this path.
                if (sheetToDownload.Count == 0)
                {
                        if (callback != null) callback(true, externalSheets);
                }
                else
                {
                        // The coroutine calls callback itself when it runs to its end, so this
                        // handler reports only when isNormallyFinished is false. The list it
                        // passes is the one the coroutine appends to, so it may already hold
                        // sheets downloaded before the stop.
                        AsyncJob downloadJob = new AsyncJob(DownloadSheetContentFiles(sheetToDownload, externalSheets, callback), (isNormallyFinished) =>
                        {
                                if (!isNormallyFinished)
                                {
                                        if (callback != null) callback(false, externalSheets);
                                }
                        });

                        _asyncJobExecutor.Execute(downloadJob);
                }
        }

        private IEnumerator DownloadSheetContentFiles(List<Sheet.Sheet> sheetsToDownload,
        List<ExternalSheet> sheetPackAlreadyOnDisk, Action<bool, List<ExternalSheet>> callback)
        {
                bool downloadSucceed = true;
                // Sheets are fetched one after another, not in parallel. A failure on one sheet
                // sets downloadSucceed to false, but the loop carries on with the rest.
                foreach (Sheet.Sheet sheet in sheetsToDownload)
                {
                        // The URL targets the Sheets content group at AdditionalSheetVersion, with
                        // the file name being the sheet id followed by ".zip".
                        var url = AdditionalContentEndPoint.GenerateUrl(AdditionalContentEndPoint.ContentGroup.Sheets, AdditionalContentEndPoint.AdditionalSheetVersion, sheet.GetId() + ".zip");
                        UnityWebRequest request = UnityWebRequest.Get(url);
                        request.SendWebRequest();

                        // Polls isDone every 0.25 s of wait instead of yielding on the request
                        // itself, so the loop can give up after WaitRequestTimeout.
                        WaitForSeconds waitRequestInstruction = new WaitForSeconds(0.25f);
                        float waitRequestTime = 0;
                        while (!request.isDone && waitRequestTime < WaitRequestTimeout)
                        {
                                yield return waitRequestInstruction;
                                waitRequestTime += 0.25f;
                        }

                        // A request still not done after the polling loop counts as a timeout; it
                        // is disposed and the sheet is left out of the result.
                        if (!request.isDone)
                        {
                                LogError("Request timedout while downloading sheet " + sheet.GetId());
                                downloadSucceed = false;
                                request.Dispose();
                                continue;
                        }

                        if (request.isNetworkError || request.isHttpError)
                        {
                                LogError("Error while downloading sheet " + sheet.GetId() + " error: " + request.error);
                                downloadSucceed = false;
                                request.Dispose();
                                continue;
                        }

                        var sheetPath = _sheetDirectoryPath + sheet.GetId();
                        // On failure, extraction removes the sheet's folder, so the next call sees
                        // the sheet as missing and downloads it again.
                        var extractionSucceed = ExtractAndSaveSheetArchive(request.downloadHandler.data, sheetPath);
                        request.Dispose();
                        if (extractionSucceed)
                        {
                                sheetPackAlreadyOnDisk.Add(GenerateExternalSheet(sheetPath, sheet));
                        }
                        else
                        {
                                downloadSucceed = false;
                        }
                }

                // Pruning keeps only the sheets gathered in this call, so folders of sheets that
                // were not requested here are deleted too.
                RemoveOldSheets(sheetPackAlreadyOnDisk);

                if (callback != null) callback(downloadSucceed, sheetPackAlreadyOnDisk);
        }

        /// <summary>
        /// Deletes each direct subfolder of the sheet directory whose path is not one of the kept
        /// sheets' paths. Kept paths are built as _sheetDirectoryPath plus id, the same form
        /// GetDirectories gives for entries of that directory, so a plain string match decides.
        /// </summary>
        private void RemoveOldSheets(List<ExternalSheet> externalSheets)
        {
                // No sheet directory yet means there is nothing to prune.
                if (!System.IO.Directory.Exists(_sheetDirectoryPath))
                {
                        return;
                }

                var sheetPaths = System.IO.Directory.GetDirectories(_sheetDirectoryPath);
                var sheetPathToKeep = new List<String>();
                foreach(var externalSheet in externalSheets)
                {
                        sheetPathToKeep.Add(_sheetDirectoryPath + externalSheet.GetId());
                }

                foreach(var sheetPath in sheetPaths)
                {
                        var toKeep = sheetPathToKeep.Contains(sheetPath);
                        // Delete with true removes the folder and everything inside it.
                        if(!toKeep && System.IO.Directory.Exists(sheetPath))
                        {
                                System.IO.Directory.Delete(sheetPath, true);
                        }
                }
        }

        /// <summary>
        /// Unzips sheetsData into directoryPath and returns true once every entry has been handled.
        /// Folder entries and entries whose name starts with "__MACOSX" are skipped, and no
        /// subfolders are created here.
        /// </summary>
        private static bool ExtractAndSaveSheetArchive(byte[] sheetsData, string directoryPath)
        {
                System.IO.Directory.CreateDirectory(directoryPath);
                // The trailing "/" makes the prefix check below match whole folder names. With
                // base .../Sheet/42/, an entry "../421/a.mp3" resolves to .../Sheet/421/a.mp3,
                // which lacks the prefix and is skipped.
                var baseFullPath = System.IO.Path.GetFullPath(directoryPath + "/");

                var ms = new System.IO.MemoryStream(sheetsData);
                var zis = new ZipInputStream(ms);

                ZipEntry ze;
                while ((ze = zis.GetNextEntry()) != null)
                {
                        if (ze.IsDirectory || ze.FileName.StartsWith("__MACOSX")) continue;

                        var fileName = directoryPath + "/" + ze.FileName;
                        try
                        {
                                var fileFullPath = System.IO.Path.GetFullPath(fileName);
                                if (!fileFullPath.StartsWith(baseFullPath, StringComparison.Ordinal))
                                {
                                        Debug.LogError("Skipping archive entry outside of sheet directory: " + ze.FileName);
                                        continue;
                                }

                                // File.Create overwrites a file of the same name. The entry's
                                // bytes are copied in 8192-byte chunks until Read returns 0 at the
                                // end of that entry.
                                using (System.IO.FileStream outputFile = System.IO.File.Create(fileFullPath))
                                {
                                        byte[] buffer = new byte[8192];
                                        int size;
                                        while ((size = zis.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                                outputFile.Write(buffer, 0, size);
                                        }
                                }
                        }
                        catch (Exception e)
                        {
                                // Any exception on one entry deletes the whole sheet folder,
                                // including files already written, and ends extraction with false.
                                // These errors go only to the Unity log, not to the EventManager.
                                Debug.LogError(e);
                                System.IO.Directory.Delete(directoryPath, true);
                                return false;
                        }
                }

                return true;
        }

        /// <summary>
        /// Reports the message both to the Unity console and to the EventManager.
        /// </summary>
        private void LogError(string message)
        {
                Debug.LogError(message);
                _eventManager.SendSheetDownloaderError(message);
        }

        /// <summary>
        /// Copies the sheet's metadata and the steps for all three difficulties, and builds each
        /// audio path as folder + "/" + name + ".mp3". For example, folder .../Sheet/42 with
        /// GetAccFileName returning beat gives .../Sheet/42/beat.mp3.
        /// </summary>
        private static ExternalSheet GenerateExternalSheet(string sheetsPath, Sheet.Sheet sheet)
        {
                return new ExternalSheet(sheet.GetId(),
                                         sheet.GetSheetMusicSteps(SheetDifficulty.Easy), sheet.GetSheetMusicSteps(SheetDifficulty.Medium),
                                         sheet.GetSheetMusicSteps(SheetDifficulty.Hard), sheet.GetDuration(), sheet.GetTitle(),
                                         sheet.GetSubtitle(), sheet.GetSheetType(), sheet.GetDrumPackId(),
                                         sheetsPath + "/" + sheet.GetAccFileName() + ".mp3",
                                         sheetsPath + "/" + sheet.GetPrevFileName() + ".mp3");
        }
    }
}
