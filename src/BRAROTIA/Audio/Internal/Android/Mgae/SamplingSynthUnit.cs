/*
 * Java sampling synth: instruments described by a config file (resource or disk), notes on and off
 * per track, pedal, and the number of tracks.
 */
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    /// <summary>
    /// An instrument is used in two steps: a Create call asks Java for a config object, then Load
    /// hands that same config back; note calls address tracks by index.
    /// </summary>
    public interface SamplingSynthUnit
    {
        InstrumentConfig CreateInternalInstrument(string configResourcePath);
        InstrumentConfig CreateExternalInstrument(string configDiskPath);
        void Load(InstrumentConfig instrumentConfig);
        void PlayNote(int trackIndex, int noteNumber, int velocity);
        void StopNote(int trackIndex, int noteNumber);
        void SetPedalStatus(int trackIndex, bool enable);
        void StopAllNotes(int trackIndex);
        void SetNumberOfTracks(int nbTracks);
    }

    /// <summary>
    /// Holds no data of its own; each query below goes across to the Java config every time it is
    /// called.
    /// </summary>
    public class InstrumentConfig
    {
        private readonly AndroidJavaObject _this;

        public InstrumentConfig(AndroidJavaObject instrumentConfig)
        {
            _this = instrumentConfig;
        }

        public bool IsInternalInstrument()
        {
            return _this.Call<bool>("isInternalInstrument");
        }

        public string[] GetNoteFilePaths()
        {
            // Unity converts the Java string array that is returned into a C# string[].
            return _this.Call<string[]>("getNoteFilePaths");
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            return _this;
        }
    }

    public class SamplingSynthUnitImpl : SamplingSynthUnit
    {
        private readonly AndroidJavaObject _this;

        public SamplingSynthUnitImpl(AndroidJavaObject samplingSynthUnit)
        {
            _this = samplingSynthUnit;
        }

        public InstrumentConfig CreateInternalInstrument(string configResourcePath)
        {
            // The returned Java object is wrapped with no check on this side; it goes back to Java
            // only through Load.
            return new InstrumentConfig(_this.Call<AndroidJavaObject>("createInternalInstrument", configResourcePath));
        }

        public InstrumentConfig CreateExternalInstrument(string configDiskPath)
        {
            return new InstrumentConfig(_this.Call<AndroidJavaObject>("createExternalInstrument", configDiskPath));
        }

        public void Load(InstrumentConfig instrumentConfig)
        {
            _this.Call("load", instrumentConfig.GetAndroidJavaObject());
        }

        /// <summary>
        /// Track, note and velocity go to Java as three ints in this order, with no range check on
        /// this side.
        /// </summary>
        public void PlayNote(int trackIndex, int noteNumber, int velocity)
        {
            _this.Call("playNote", trackIndex, noteNumber, velocity);
        }

        public void StopNote(int trackIndex, int noteNumber)
        {
            _this.Call("stopNote", trackIndex, noteNumber);
        }

        public void SetPedalStatus(int trackIndex, bool enable)
        {
            // The C# bool reaches Java as a boolean; each call sets the pedal for one track only.
            _this.Call("setPedalStatus", trackIndex, enable);
        }

        public void StopAllNotes(int trackIndex)
        {
            // Only the given track is silenced; other tracks keep their notes.
            _this.Call("stopAllNotes", trackIndex);
        }

        public void SetNumberOfTracks(int nbTracks)
        {
            _this.Call("setNumberOfTracks", nbTracks);
        }
    }
}
