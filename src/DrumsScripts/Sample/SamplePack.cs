/*
 * Describes a sample pack by id, access type and display name. Static helpers find a pack in a
 * list by id, parse a pack id from its enum name, and map an id to its display name.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;

namespace DrumsScripts.Sample
{
    public class SamplePack
    {
        private readonly SamplePackId _samplePackId;
        private readonly SamplePackType _samplePackType;
        private readonly string _name;

        public SamplePack(SamplePackId samplePackId, SamplePackType samplePackType, string name)
        {
            Precondition.CheckNotNull(name);
            
            _samplePackId = samplePackId;
            _samplePackType = samplePackType;
            _name = name;
        }

        public SamplePackId GetSamplePackId()
        {
            return _samplePackId;
        }

        public SamplePackType GetSamplePackType()
        {
            return _samplePackType;
        }

        public string GetName()
        {
            return _name;
        }

        /// <summary>
        /// Returns the position of the first pack with the id, and throws instead of returning -1
        /// when there is none.
        /// </summary>
        public static int GetIndex(List<SamplePack> samplePacks, SamplePackId samplePackId)
        {
            for (var i = 0; i < samplePacks.Count; i++)
            {
                if (samplePacks[i].GetSamplePackId() == samplePackId)
                {
                    return i;
                }
            }

            throw new Exception("samplePackId not found: " + samplePackId);
        }

        /// <summary>
        /// Matches the string against enum member names exactly, for example "SamplePackIdRock".
        /// sheetId only appears in the exception message.
        /// </summary>
        public static SamplePackId GetSamplePackId(string sheetId, string samplePackIdStr)
        {
            Array values = Enum.GetValues(typeof(SamplePackId));
            foreach (object value in values)
            {
                if (value.ToString() == samplePackIdStr)
                {
                    return (SamplePackId) value;
                }
            }
            
            throw new Exception("Unknown sheetId: " + sheetId + " | samplePackIdStr: " + samplePackIdStr);
        }

        /// <summary>
        /// Returns the first pack with the id. It throws when none matches, including for an
        /// Undefined id.
        /// </summary>
        public static SamplePack ExtractSamplePack(List<SamplePack> samplePacks, SamplePackId samplePackId)
        {
            foreach (SamplePack samplePack in samplePacks)
            {
                if (samplePack.GetSamplePackId() == samplePackId)
                {
                    return samplePack;
                }
            }

            throw new Exception("No sample pack id found samplePackId=" + samplePackId + " in a list of size: " +
                                samplePacks.Count);
        }

        /// <summary>
        /// These names match the ones given in SampleManagerImpl.CreateSamplePacks; Undefined, or
        /// any value outside the enum, throws.
        /// </summary>
        public static string SamplePackIdToSamplePackName(SamplePackId samplePackId)
        {
            switch (samplePackId)
            {
                case SamplePackId.Undefined:
                    throw new ArgumentOutOfRangeException("samplePackId", samplePackId, null);
                case SamplePackId.SamplePackIdElectro:
                    return "Electro";
                case SamplePackId.SamplePackIdJazz:
                    return "Jazz";
                case SamplePackId.SamplePackIdMetal:
                    return "Metal";
                case SamplePackId.SamplePackIdPercu:
                    return "Djembe";
                case SamplePackId.SamplePackIdRock:
                    return "Rock";
                default:
                    throw new ArgumentOutOfRangeException("samplePackId", samplePackId, null);
            }
        }
    }
}
