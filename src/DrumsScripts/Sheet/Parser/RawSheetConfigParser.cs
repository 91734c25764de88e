/*
 * Turns a JSON string into a list of per-sheet configuration records with Unity's JsonUtility. The
 * private serialized field names are the JSON keys, so renaming one, such as acc_f or
 * drum_pack_id, stops that value from loading. The getters return the stored values, except the
 * drum pack id, which is built from both id and drum_pack_id.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Sample;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Sheet.Parser
{
    [Serializable]
    [UsedImplicitly]
    public class RawSheetConfigList
    {
        /// <summary>
        /// JsonUtility needs an object at the root, so the records are read from its sheets array
        /// through this wrapper.
        /// </summary>
        [UsedImplicitly] [SerializeField] private List<RawSheetConfig> sheets;
        
        public List<RawSheetConfig> GetSheets()
        {
            return sheets;
        }
    }

    [Serializable]
    [UsedImplicitly]
    public class RawSheetConfig
    {
        [UsedImplicitly][SerializeField] private string title;
        [UsedImplicitly][SerializeField] private string id;
        [UsedImplicitly][SerializeField] private string acc_f;
        [UsedImplicitly][SerializeField] private string prev_f;
        [UsedImplicitly][SerializeField] private string availability;
        [UsedImplicitly][SerializeField] private string drum_pack_id;
        [UsedImplicitly][SerializeField] private string style;

        /// <summary>
        /// Lets code build a record directly from the same values JsonUtility would fill in.
        /// </summary>
        public RawSheetConfig(string title, string id, string accF, string prevF, string availability, string drumPackId, string style)
        {
            this.title = title;
            this.id = id;
            acc_f = accF;
            prev_f = prevF;
            this.availability = availability;
            drum_pack_id = drumPackId;
            this.style = style;
        }

        public string GetTitle()
        {
            return title;
        }

        public string GetId()
        {
            return id;
        }

        public string GetAccFileName()
        {
            return acc_f;
        }

        public string GetPrevFileName()
        {
            return prev_f;
        }

        public string GetAvailability()
        {
            return availability;
        }

        /// <summary>
        /// Computed on each call from the sheet id and drum_pack_id rather than stored.
        /// </summary>
        public SamplePackId GetLinkedDrumPackId()
        {
            return SamplePack.GetSamplePackId(id, drum_pack_id);
        }

        public string GetStyle()
        {
            return style;
        }
    }

    public static class RawSheetConfigParser
    {
        public static RawSheetConfigList MapRawSheetConfigDataToRawSheetConfig(string rawSheetConfigJsonString)
        {
            // Fields whose keys are missing from the JSON keep their default values, and malformed
            // JSON makes JsonUtility throw.
            return JsonUtility.FromJson<RawSheetConfigList>(rawSheetConfigJsonString);
        }
    }
}
