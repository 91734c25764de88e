// Stand-in for the sampling synth of the device audio engine (com.brarotia.sdk.audioengine.musicgaming.SamplingSynthUnit,
// InstrumentConfig): an instrument is the JSON file instrument_config.json, {"notes": [{"note": 60, "file": "c4.opus"}...]},
// note files beside it; notes, pedal and stops are recorded for the host and tests instead of sounding.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Java.MusicGaming
{
    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.InstrumentConfig")]
    public class InstrumentConfig
    {
        private readonly bool _isInternal;
        private readonly string[] _noteFilePaths;

        // configFile: the file read (a resource path is first looked up in the data folder); missing throws.
        public InstrumentConfig(bool isInternal, string configPath, string configFile)
        {
            if (configFile == null || !File.Exists(configFile)) throw new FileNotFoundException(configPath);
            _isInternal = isInternal;
            var folder = Path.GetDirectoryName(configPath)?.Replace('\\', '/');
            _noteFilePaths = JObject.Parse(File.ReadAllText(configFile))["notes"]
                .Select(n => folder + "/" + (string) n["file"]).ToArray();
        }

        public bool isInternalInstrument()
        {
            return _isInternal;
        }

        public string[] getNoteFilePaths()
        {
            return _noteFilePaths;
        }
    }

    [JavaClass("com.brarotia.sdk.audioengine.musicgaming.SamplingSynthUnit")]
    public class SamplingSynthUnit
    {
        // "on T N V", "off T N", "pedal T on|off", "all off T", in order (host/test-facing).
        public static readonly List<string> Notes = new List<string>();

        public InstrumentConfig createInternalInstrument(string resourcePath)
        {
            return new InstrumentConfig(true, resourcePath, AudioFiles.FindResource(resourcePath));
        }

        public InstrumentConfig createExternalInstrument(string diskPath)
        {
            return new InstrumentConfig(false, diskPath, diskPath);
        }

        public void load(InstrumentConfig instrumentConfig)
        {
        }

        public void playNote(int trackIndex, int noteNumber, int velocity)
        {
            Notes.Add("on " + trackIndex + " " + noteNumber + " " + velocity);
        }

        public void stopNote(int trackIndex, int noteNumber)
        {
            Notes.Add("off " + trackIndex + " " + noteNumber);
        }

        public void setPedalStatus(int trackIndex, bool enable)
        {
            Notes.Add("pedal " + trackIndex + (enable ? " on" : " off"));
        }

        public void stopAllNotes(int trackIndex)
        {
            Notes.Add("all off " + trackIndex);
        }

        public void setNumberOfTracks(int nbTracks)
        {
        }
    }
}
