/*
 * A Unity demo screen that drives one audio engine through three units: a multi-player for music,
 * a sampler for two short clips, and a sampling synth for instruments. Awake first copies a
 * bundled clip to persistent storage, so the sampler has a real disk file to load as its external
 * sample. Start then builds the engine and subscribes to player and sampler events that write into
 * text labels. Buttons call the public handlers, and each load runs as a coroutine that shows a
 * loading panel until the unit's completion callback fires. The engine field is only set in Start,
 * so every handler depends on Start having run.
 */
using System.Collections;
using System.IO;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BRAROTIA.Core.Demo;

namespace BRAROTIA.Audio.Demo
{
    public class AudioDemoScreen : MonoBehaviour
    {
        /// <summary>
        /// Shown while a load coroutine waits, and hidden once the completion callback has set that
        /// coroutine's flag.
        /// </summary>
        [SerializeField] private GameObject _loadingContainer;
        [SerializeField] private Text _loadingMessage;

        [SerializeField] private AudioEngineFactory _audioEngineFactory;

        [SerializeField] private Text _multiPlayer0PlayingState;
        [SerializeField] private Text _multiPlayer0EndOfFile;

        [SerializeField] private Text _samplerSampleADuration;
        [SerializeField] private Text _samplerSampleAPlayingEvent;
        [SerializeField] private Text _samplerSampleBDuration;
        [SerializeField] private Text _samplerSampleBPlayingEvent;

        // Others
        private MusicGamingAudioEngine _musicGamingAudioEngine;
        /// <summary>
        /// The name the copied file gets under persistent data; the next constant names the
        /// TextAsset resource whose bytes are copied.
        /// </summary>
        private const string ExternalSampleBTargetFileName = "shape_of_you_fx.opus";
        private const string ExternalSampleBSourceResourceName = "shape_of_you_fx_1_opus";
        /// <summary>
        /// Built in Awake and registered as the external sample in SamplerLoadSamplesJob, so it
        /// must be set before that load runs.
        /// </summary>
        private string _externalSampleBDiskPath;

        private void Awake()
        {
            // Runs in Awake, before Start, so the disk file exists before any sampler load can be
            // requested.
            CopyFakeExternalSampleOnDisk();
        }

        private void Start()
        {
            MusicGamingAudioEngineInitializationJob();
        }

        [UsedImplicitly]
        public void OnMultiPlayer0LoadButtonClicked()
        {
            StartCoroutine(MultiPlayer0LoadJob());
        }

        [UsedImplicitly]
        public void OnMultiPlayer0PlayButtonClicked()
        {
            // Player 0 matches the nbPlayers: 1 passed when the engine is created.
            _musicGamingAudioEngine.GetMultiPlayerUnit().GetPlayer(0).Play();
        }

        [UsedImplicitly]
        public void OnMultiPlayer0PauseButtonClicked()
        {
            _musicGamingAudioEngine.GetMultiPlayerUnit().GetPlayer(0).Pause();
        }

        [UsedImplicitly]
        public void OnMultiPlayer0StopButtonClicked()
        {
            _musicGamingAudioEngine.GetMultiPlayerUnit().GetPlayer(0).Stop();
        }

        [UsedImplicitly]
        public void OnMultiPlayer0SeekToZeroButtonClicked()
        {
            _musicGamingAudioEngine.GetMultiPlayerUnit().GetPlayer(0).Seek(0);
        }

        [UsedImplicitly]
        public void OnSamplerLoadSampleButtonClicked()
        {
            StartCoroutine(SamplerLoadSamplesJob());
        }

        [UsedImplicitly]
        public void OnSamplerStartSampleAButtonClicked()
        {
            // The id must match one registered in SamplerLoadSamplesJob.
            _musicGamingAudioEngine.GetSamplerUnit().Start("reward");
        }

        [UsedImplicitly]
        public void OnSamplerStopSampleAButtonClicked()
        {
            _musicGamingAudioEngine.GetSamplerUnit().Stop("reward");
        }

        [UsedImplicitly]
        public void OnSamplerStartSampleBButtonClicked()
        {
            _musicGamingAudioEngine.GetSamplerUnit().Start("shapeOfYou");
        }

        [UsedImplicitly]
        public void OnSamplerStopSampleBButtonClicked()
        {
            _musicGamingAudioEngine.GetSamplerUnit().Stop("shapeOfYou");
        }

        [UsedImplicitly]
        public void OnSamplerRunScenarioButtonClick()
        {
            // A new scenario is built on each click from the current sampler unit, and it runs on
            // this MonoBehaviour.
            var scenario = new AudioDemoSamplerSenario(_musicGamingAudioEngine.GetSamplerUnit());
            scenario.Start(this);
        }

        [UsedImplicitly]
        public void OnSamplingSynthLoadPianoInstrumentButtonClicked()
        {
            StartCoroutine(SamplingSynthLoadInstrumentJob("Piano_v5_BRAROTIA"));
        }

        [UsedImplicitly]
        public void OnSamplingSynthLoadGuitarInstrumentButtonClicked()
        {
            StartCoroutine(SamplingSynthLoadInstrumentJob("ClassicalGuitar_v5_BRAROTIA"));
        }

        [UsedImplicitly]
        public void OnSamplingSynthTrack0Note92OnButtonClicked()
        {
            // Plays note 92 at velocity 80 on track 0; the matching Off button releases the same
            // track and note.
            _musicGamingAudioEngine.GetSamplingSynthUnit().NoteOn(0, 92, 80);
        }

        [UsedImplicitly]
        public void OnSamplingSynthTrack0Note92OffButtonClicked()
        {
            _musicGamingAudioEngine.GetSamplingSynthUnit().NoteOff(0, 92);
        }

        [UsedImplicitly]
        public void OnBackButtonClicked()
        {
            // The engine is destroyed before the screen changes, so no handler here may use it
            // after this point.
            _musicGamingAudioEngine.Destroy();
            Router.GoToMainDemoScreen();
        }

        private IEnumerator MultiPlayer0LoadJob()
        {
            _loadingContainer.SetActive(true);

            var musicLoaded = false;
            _loadingMessage.text = "Loading music";
            var multiPlayerUnit = _musicGamingAudioEngine.GetMultiPlayerUnit();
            var player = multiPlayerUnit.GetPlayer(0);
            // The callback ignores the result, so the panel closes on failure as well as on
            // success. If the callback never fires, the panel stays shown.
            player.LoadInternal("AllMusic/gd1_preview", result => { musicLoaded = true; });
            // WaitUntil checks the flag once per frame, so this works whether the callback fires
            // at once or on a later frame.
            yield return new WaitUntil(() => musicLoaded);

            _loadingContainer.SetActive(false);
        }

        private IEnumerator SamplerLoadSamplesJob()
        {
            _loadingContainer.SetActive(true);

            var samplerUnit = _musicGamingAudioEngine.GetSamplerUnit();

            // Two samples are registered: one from app resources and one from the disk file copied
            // in Awake. Their ids are the strings that the start, stop and event handlers compare
            // against.
            var samplerConfiguration = new SamplerConfiguration();
            samplerConfiguration.AddInternal("reward", "SamplesBRAROTIA/reward_unicorn_1");
            samplerConfiguration.AddExternal("shapeOfYou", _externalSampleBDiskPath);

            var samplesLoaded = false;
            _loadingMessage.text = "Loading samples";
            samplerUnit.Load(samplerConfiguration, result => { samplesLoaded = true; });
            yield return new WaitUntil(() => samplesLoaded);

            _loadingContainer.SetActive(false);

            // The durations are read only after the load has reported completion.
            _samplerSampleADuration.text = "Internal Sample A duration: " + samplerUnit.GetTotalTime("reward") +
                                           " seconds";
            _samplerSampleBDuration.text = "External Sample B duration: " + samplerUnit.GetTotalTime("shapeOfYou") +
                                           " seconds";
        }

        private void SamplerUnitOnSampleStopped(string sampleId)
        {
            // Each id is compared on its own, so an id other than these two leaves both labels
            // unchanged.
            if (sampleId == "reward") _samplerSampleAPlayingEvent.text = "Internal Sample A event: stop";
            if (sampleId == "shapeOfYou") _samplerSampleBPlayingEvent.text = "External Sample B event: stop";
        }

        private void SamplerUnitOnSampleStarted(string sampleId)
        {
            if (sampleId == "reward") _samplerSampleAPlayingEvent.text = "Internal Sample A event: start";
            if (sampleId == "shapeOfYou") _samplerSampleBPlayingEvent.text = "External Sample B event: start";
        }

        private IEnumerator SamplingSynthLoadInstrumentJob(string resourceDirPath)
        {
            _loadingContainer.SetActive(true);

            var instrumentLoaded = false;
            _loadingMessage.text = "Loading instrument";
            var samplingSynthUnit = _musicGamingAudioEngine.GetSamplingSynthUnit();
            // The argument is a resource directory, and the synth reads its instrument
            // configuration from inside it.
            samplingSynthUnit.LoadInternal(resourceDirPath, result => { instrumentLoaded = true; });
            yield return new WaitUntil(() => instrumentLoaded);

            _loadingContainer.SetActive(false);
        }

        private void MusicGamingAudioEngineInitializationJob()
        {
            // All of this runs inside Start in one frame, so the panel is shown and hidden again
            // before a frame is drawn.
            _loadingContainer.SetActive(true);

            // Initialization
            _musicGamingAudioEngine =
                _audioEngineFactory.CreateForApp(
                    nbPlayers: 1,
                    nbSamples: 4,
                    preferredNbTracks: 7);

            // Observability
            var multiPlayerUnit = _musicGamingAudioEngine.GetMultiPlayerUnit();
            // Player 0 and the sampler are subscribed once, here; the handlers below only update
            // text labels.
            var player = multiPlayerUnit.GetPlayer(0);
            player.PlayingStateChanged += Player0OnPlayingStateChanged;
            player.EndOfFileReached += Player0OnEndOfFileReached;

            var samplerUnit = _musicGamingAudioEngine.GetSamplerUnit();
            samplerUnit.SampleStarted += SamplerUnitOnSampleStarted;
            samplerUnit.SampleStopped += SamplerUnitOnSampleStopped;

            _loadingContainer.SetActive(false);
        }

        private void Player0OnEndOfFileReached(Player player)
        {
            // The label shows the frame number, not a time in seconds.
            var time = Time.frameCount;
            _multiPlayer0EndOfFile.text = "EndOfFile @ " + time;
        }

        private void Player0OnPlayingStateChanged(Player player, bool isPlaying)
        {
            _multiPlayer0PlayingState.text = "Playing State: " + isPlaying;
        }

        private void CopyFakeExternalSampleOnDisk()
        {
            // If the file already exists, the copy is skipped, so an existing copy is never
            // overwritten.
            _externalSampleBDiskPath = Application.persistentDataPath + "/" + ExternalSampleBTargetFileName;
            if (File.Exists(_externalSampleBDiskPath)) return;

            var dataAsset = Resources.Load<TextAsset>(ExternalSampleBSourceResourceName);
            // Loading the resource as a TextAsset gives access to its raw bytes, which are written
            // to disk unchanged.
            File.WriteAllBytes(_externalSampleBDiskPath, dataAsset.bytes);
        }
    }
}
