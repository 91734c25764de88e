/*
 * Static lookups between MIDI notes, drum ids and audio file names. Incoming notes 36 to 42 become
 * drum ids. Result-screen sounds map to fixed file names, and each drum in a sample pack gets a
 * file name made from the pack's prefix, the drum's MIDI number and a short drum name.
 * CreateSamplePackSamples uses these to build the eight samples for one pack. Any value without a
 * case throws rather than returning a default.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Drums;
using DrumsScripts.Sample;

namespace DrumsScripts.Utils
{
    public static class DrumHelper
    {
        /// <summary>
        /// Only notes 36 to 42 are accepted. For example, 42 gives Snare and 43 throws.
        /// </summary>
        public static DrumId ConvertMidiToDrumId(int midi)
        {
            switch (midi)
            {
                case 36:
                    return DrumId.Crash1;
                case 37:
                    return DrumId.HitHatClosed;
                case 38:
                    return DrumId.HiTom;
                case 39:
                    return DrumId.Kick;
                case 40:
                    return DrumId.LowTom;
                case 41:
                    return DrumId.MidTom;
                case 42:
                    return DrumId.Snare;
                default:
                    throw new Exception("Unmanaged midi note : " + midi);
            }
        }
        
        /// <summary>
        /// These four names match the ones ConvertDrumIdToFileName returns for the same ids, and
        /// every drum id outside these four throws here.
        /// </summary>
        public static string ConvertGameSoundDrumIdToFileName(DrumId drumId)
        {
            switch (drumId)
            {
                case DrumId.Applause:
                    return "drum_result_applause";
                case DrumId.StarFilled:
                    return "drum_result_scoreStar1";
                case DrumId.StarsAllFilled:
                    return "drum_result_scoreStar2";
                case DrumId.ScoreUpping:
                    return "drum_result_scoreUp";
                default:
                    throw new Exception("Unmanaged drumIds : " + drumId);
            }
        }
        
        /// <summary>
        /// Always returns eight samples in a fixed order, Crash1 through Ride. An Undefined pack id
        /// throws on the first one.
        /// </summary>
        public static List<Sample.Sample> CreateSamplePackSamples(SamplePackId samplePackId)
        {
            var drumSamples = new List<Sample.Sample>();
                    
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.Crash1));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.HitHatClosed));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.HiTom));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.Kick));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.LowTom));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.MidTom));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.Snare));
            drumSamples.Add(ConvertDrumIdToSample(samplePackId, DrumId.Ride));

            return drumSamples;
        }
        
        private static Sample.Sample ConvertDrumIdToSample(SamplePackId samplePackId, DrumId drumId)
        {
            // The sample id is made from both enum names, for example Jazz plus Snare gives
            // "SamplePackIdJazz-Snare", together with the file name "jazzpack_mid42_snare".
            return new Sample.Sample(samplePackId + "-" + drumId, drumId, ConvertDrumIdToFileName(samplePackId, drumId));
        }

        private static string ConvertDrumIdToFileName(SamplePackId samplePackId, DrumId drumId)
        {
            // Result sounds are checked before the pack, so they get the same file name for every
            // pack, even Undefined. For example, Applause always gives "drum_result_applause".
            switch (drumId)
            {
                case DrumId.Applause:
                    return "drum_result_applause";
                case DrumId.StarFilled:
                    return "drum_result_scoreStar1";
                case DrumId.StarsAllFilled:
                    return "drum_result_scoreStar2";
                case DrumId.ScoreUpping:
                    return "drum_result_scoreUp";
            }

            // Each pack only chooses a prefix, and the drum part of the name comes from the string
            // overload below.
            switch (samplePackId)
            {
                case SamplePackId.SamplePackIdElectro:
                    return ConvertDrumIdToFileName("electropack", drumId);
                case SamplePackId.SamplePackIdJazz:
                    return ConvertDrumIdToFileName("jazzpack", drumId);
                case SamplePackId.SamplePackIdMetal:
                    return ConvertDrumIdToFileName("metalpack", drumId);
                case SamplePackId.SamplePackIdPercu:
                    return ConvertDrumIdToFileName("percupack", drumId);
                case SamplePackId.SamplePackIdRock:
                    return ConvertDrumIdToFileName("rockpack", drumId);
                case SamplePackId.Undefined:
                default:
                    throw new ArgumentOutOfRangeException(nameof(samplePackId), samplePackId, null);
            }
        }

        private static string ConvertDrumIdToFileName(string prefix, DrumId drumId)
        {
            // The number in each name follows the drum's MIDI note, so Kick is "_mid39_kick" to
            // match note 39 above. Crash2 and Ride continue the sequence at 43 and 44.
            switch (drumId)
            {
                case DrumId.Crash1:
                    return prefix + "_mid36_crash";
                case DrumId.HitHatClosed:
                    return prefix + "_mid37_hihat";
                case DrumId.HiTom:
                    return prefix + "_mid38_hitom";
                case DrumId.Kick:
                    return prefix + "_mid39_kick";
                case DrumId.LowTom:
                    return prefix + "_mid40_lowtom";
                case DrumId.MidTom:
                    return prefix + "_mid41_midtom";
                case DrumId.Snare:
                    return prefix + "_mid42_snare";
                case DrumId.Crash2:
                    return prefix + "_mid43_crash2";
                case DrumId.Ride:
                    return prefix + "_mid44_ride";
                // These ids are listed only for completeness and end up in the same throw as any
                // unlisted value.
                case DrumId.None:
                case DrumId.CowBell:
                case DrumId.Applause:
                case DrumId.StarFilled:
                case DrumId.StarsAllFilled:
                case DrumId.ScoreUpping:
                default:
                    throw new Exception("Unmanaged drumIds : " + drumId);
            }
        }
    }
}
