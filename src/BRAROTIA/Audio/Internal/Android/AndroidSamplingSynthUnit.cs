/*
 * Adapts the native sampling synth to the Unity interface. A load takes an instrument directory
 * and builds an instrument config from the instrument_config.json inside it. A coroutine on the
 * given MonoBehaviour then extracts the config's note files, and only after that is the config
 * handed to the native unit. Note, pedal and stop calls pass straight through. The track count is
 * kept here as well as natively, because StopAllNotes loops over the tracks itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BRAROTIA.Audio.Internal.Android.Mgae;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android
{
    public class AndroidSamplingSynthUnit : SamplingSynthUnit
    {
        private readonly MonoBehaviour _monoBehaviour;
        private readonly Mgae.SamplingSynthUnit _samplingSynthUnit;
        private int _numberOfTracks;

        public AndroidSamplingSynthUnit
            (MonoBehaviour monoBehaviour, int initialNumberOfTracks, Mgae.SamplingSynthUnit samplingSynthUnit)
        {
            _monoBehaviour = monoBehaviour;
            _samplingSynthUnit = samplingSynthUnit;
            _numberOfTracks = initialNumberOfTracks;
        }

        public void LoadExternal(string diskDirectoryPath, Action<LoadingResult> completion)
        {
            // An external load reads the config from a disk directory; LoadInternal uses a
            // resource directory instead, and both continue in LoadInstrument.
            var instrumentConfigDiskPath = diskDirectoryPath + "/instrument_config.json";
            var config = _samplingSynthUnit.CreateExternalInstrument(instrumentConfigDiskPath);
            _monoBehaviour.StartCoroutine(LoadInstrument(config, completion));
        }

        public void LoadInternal(string resourceDirectoryPath, Action<LoadingResult> completion)
        {
            var instrumentConfigResourcePath = resourceDirectoryPath + "/instrument_config.json";
            var config = _samplingSynthUnit.CreateInternalInstrument(instrumentConfigResourcePath);
            _monoBehaviour.StartCoroutine(LoadInstrument(config, completion));
        }

        public void NoteOn(int trackIndex, int noteNumber, int velocity)
        {
            _samplingSynthUnit.PlayNote(trackIndex, noteNumber, velocity);
        }

        public void NoteOff(int trackIndex, int noteNumber)
        {
            _samplingSynthUnit.StopNote(trackIndex, noteNumber);
        }

        public void PedalOn(int trackIndex)
        {
            _samplingSynthUnit.SetPedalStatus(trackIndex, true);
        }

        public void PedalOff(int trackIndex)
        {
            _samplingSynthUnit.SetPedalStatus(trackIndex, false);
        }

        public void StopAllNotes(bool clearAudio)
        {
            // Stops track indexes 0 to _numberOfTracks − 1 one at a time. The count is the
            // preferred count from the constructor until SetNumberTracks changes it.
            for (var i = 0; i < _numberOfTracks; i++) _samplingSynthUnit.StopAllNotes(i);
        }

        public void SetNumberTracks(int nbTracks)
        {
            // The local count is updated along with the native one, so StopAllNotes covers the new
            // range.
            _numberOfTracks = nbTracks;
            _samplingSynthUnit.SetNumberOfTracks(nbTracks);
        }

        private IEnumerator
            LoadInstrument(InstrumentConfig instrumentConfig, Action<LoadingResult> completion)
        {
            var isInternalInstrument = instrumentConfig.IsInternalInstrument();
            var noteFilePaths = instrumentConfig.GetNoteFilePaths();
            var noteFilePathsList = noteFilePaths.ToList();

            // The note files go into exactly one list: resource files for an internal instrument,
            // disk files for an external one. The other list is empty.
            var resourceFiles = isInternalInstrument ? noteFilePathsList : new List<string>();
            var diskFiles = isInternalInstrument ? new List<string>() : noteFilePathsList;

            var extractorImpl = new ExtractorImpl();
            var request = extractorImpl.CreateRequestForSamplingSynthFiles(resourceFiles, diskFiles);
            extractorImpl.RemoveUnusedFiles(request);

            var extractorJob = extractorImpl.Extract(request);
            yield return new WaitUntil(() => extractorJob.GetStatus() != ExtractorStatus.InProgress);

            var extractorStatus = extractorJob.GetStatus();
            // Any status other than Success counts as failure, not just Error, and in that case
            // Load is not called.
            if (extractorStatus != ExtractorStatus.Success)
            {
                completion(new LoadingResult(LoadingStatus.Failed));
                yield break;
            }

            _samplingSynthUnit.Load(instrumentConfig);

            completion(LoadingResult.Ok());
        }
    }
}
