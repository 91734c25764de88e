/*
 * Builds the in-memory list of sheets when the Unity object wakes and answers lookups over it.
 * Awake checks the serialized raw sheet data, parses the config text asset into a config list,
 * takes the sheets extracted from the patch data list, and hands both to GenerateSheetList.
 * GenerateSheetList combines them, appends a test sheet when all three test assets are set, sets
 * the loaded flag and raises OnSheetsLoaded. AddAdditionalContent later appends external sheets
 * and reorders the whole list by the id order its provider returns.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.AdditionalContent;
using DrumsScripts.Common;
using DrumsScripts.Patch;
using DrumsScripts.Sample;
using DrumsScripts.Sheet.Parser;
using DrumsScripts.Utils;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Sheet
{
    public class SheetRepositoryImpl : MonoBehaviour, SheetRepository
    {
        /// <summary>
        /// Id given to the sheet built by CreateFakeSheet and returned by GetSheetTestId. GetSheet
        /// throws for this id unless all three test assets were assigned.
        /// </summary>
        private const string TestSheetId = "test_fake_id";

        [SerializeField] private PatchDataList _patchDataList;
        [SerializeField] private List<RawSheetMusicData> _rawSheetData;
        /// <summary>
        /// Parsed once in Awake by RawSheetConfigParser. It must hold an entry for the SheetMusicId
        /// of every element of _rawSheetData, or GenerateSheetList throws and loading stops.
        /// </summary>
        [SerializeField] private TextAsset _rawSheetConfigListData;
        
        // For Test purpose 

        [SerializeField] private TextAsset _testEasyTrack;
        [SerializeField] private TextAsset _testMediumTrack;
        [SerializeField] private TextAsset _testHardTrack;
        
        /// <summary>
        /// Replaced wholesale by GenerateSheetList. The empty list created in Awake exists only
        /// until that call.
        /// </summary>
        private List<Sheet> _sheets;
        /// <summary>
        /// Set only after the list is fully built, so it stays false if any step of Awake throws.
        /// </summary>
        private bool _areSheetLoaded;

        public SheetRepositoryImpl()
        {
        }

        /// <summary>
        /// Raised once, at the end of GenerateSheetList during Awake. Listeners that subscribe
        /// afterwards miss it and should check AreSheetLoaded instead.
        /// </summary>
        public event Action OnSheetsLoaded;

        private void Awake()
        {
            _sheets = new List<Sheet>();
            // Throws when _rawSheetData is null and lets each raw entry check itself before any
            // config is parsed or any sheet is built.
            EnsureDataAreValid();
            RawSheetConfigList rawSheetConfigList = GenerateConfig();
            List<Sheet> extractSheets = PatchDataList.ExtractSheet(_patchDataList);
            GenerateSheetList(rawSheetConfigList, extractSheets);
        }

        /// <summary>
        /// Linear scan that returns the first sheet whose id equals the argument. An unknown id
        /// throws instead of returning null.
        /// </summary>
        public Sheet GetSheet(string sheetMusicId)
        {
            foreach (Sheet sheet in _sheets)
            {
                if (sheet.GetId().Equals(sheetMusicId))
                {
                    return sheet;
                }
            }
            
            throw new Exception("Unknown sheet music ID : " + sheetMusicId);
        }

        public string GetSheetTestId()
        {
            return TestSheetId;
        }

        public List<Sheet> GetAllSheets()
        {
            // Returns a shallow copy, so callers can't change the repository's list, though the
            // Sheet objects themselves are shared.
            return new List<Sheet>(_sheets);
        }

        public bool AreSheetLoaded()
        {
            return _areSheetLoaded;
        }

        /// <summary>
        /// External sheets are appended at the end first. The whole list, built-in sheets included,
        /// is then reordered by the provider's id order, and an empty order leaves them at the end.
        /// </summary>
        public void AddAdditionalContent(AdditionalContentProvider additionalContentProvider)
        {
            List<ExternalSheet> additionalSheets = additionalContentProvider.GetAdditionalSheets();
            foreach (ExternalSheet additionalSheet in additionalSheets)
            {
                _sheets.Add(additionalSheet);
            }

            List<string> sheetOrder = additionalContentProvider.GetSheetIdsOrder();
            OrderSheets(sheetOrder, _sheets);
        }

        private void EnsureDataAreValid()
        {
            Precondition.CheckNotNull(_rawSheetData);
            foreach (RawSheetMusicData rawSheetMusicData in _rawSheetData)
            {
                rawSheetMusicData.EnsureDataAreValid();
            }
        }

        private void GenerateSheetList([NotNull] RawSheetConfigList configList,
            [NotNull] IEnumerable<Sheet> extractSheets)
        {
            // Patch-derived sheets come first, then the test sheet, then the raw sheets, until a
            // later OrderSheets call changes this.
            _sheets = new List<Sheet>(extractSheets);

            if (_testEasyTrack != null && _testMediumTrack != null && _testHardTrack != null)
            {
                _sheets.Add(CreateFakeSheet(_testEasyTrack, _testMediumTrack, _testHardTrack));
            }

            foreach (RawSheetMusicData rawSheetMusicData in _rawSheetData)
            {
                // Throws ArgumentException when the config has no entry for this id, which aborts
                // the whole load.
                RawSheetConfig rawSheetConfig = GetRawSheetConfigForSheetId(configList, rawSheetMusicData.SheetMusicId);
                Sheet sheetMusic = Sheet.GetSheetMusicForRawSheetMusicData(rawSheetMusicData, rawSheetConfig);
                _sheets.Add(sheetMusic);
            }

            // The flag is set before the event so that handlers querying AreSheetLoaded already
            // see true.
            _areSheetLoaded = true;
            if (OnSheetsLoaded != null)
            {
                OnSheetsLoaded.Invoke();
            }
        }

        private RawSheetConfigList GenerateConfig()
        {
            return RawSheetConfigParser.MapRawSheetConfigDataToRawSheetConfig(_rawSheetConfigListData.text);
        }

        /// <summary>
        /// Sorts in place by each id's position in sheetOrder, and ids missing from it get
        /// int.MaxValue so they sort after all listed ones. Example: order [b, a] with sheets a, c,
        /// b gives keys 1, MaxValue, 0, so the result is b, a, c. List.Sort is not stable, so the
        /// relative order of unlisted sheets is not guaranteed to survive.
        /// </summary>
        private static void OrderSheets(List<string> sheetOrder, List<Sheet> notOrderedSheets)
        {
            // An empty order returns early and leaves the current order untouched.
            if (sheetOrder.Count == 0)
            {
                return;
            }

            notOrderedSheets.Sort((sheet1, sheet2) =>
            {
                int indexSheetData1 = sheetOrder.IndexOf(sheet1.GetId());
                int indexSheetData2 = sheetOrder.IndexOf(sheet2.GetId());
                indexSheetData1 = indexSheetData1 != -1 ? indexSheetData1 : int.MaxValue;
                indexSheetData2 = indexSheetData2 != -1 ? indexSheetData2 : int.MaxValue;

                return indexSheetData1.CompareTo(indexSheetData2);
            });
        }

        private static RawSheetConfig GetRawSheetConfigForSheetId(RawSheetConfigList configList, string sheetId)
        {
            foreach (var rawSheetConfig in configList.GetSheets())
            {
                if (rawSheetConfig.GetId().Equals(sheetId))
                {
                    return rawSheetConfig;
                }
            }

            throw new ArgumentException("Unknown sheet id " + sheetId);
        }
        
        /// <summary>
        /// Each asset is parsed and only track 0's notes are kept, so an asset without tracks
        /// throws. The duration comes only from the easy notes: the last note's time plus 0.5 s, so
        /// a last note at 30.0 gives 30.5. An empty easy list throws, and this relies on the notes
        /// being sorted by time.
        /// </summary>
        private static Sheet CreateFakeSheet(TextAsset textEasy, TextAsset textMedium, TextAsset textHard)
        {
            RawSheetMusic rawSheetEasy = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(textEasy);
            var notesEasy = rawSheetEasy.GetTracks()[0].GetNotes();

            RawSheetMusic rawSheetMedium = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(textMedium);
            var notesMedium = rawSheetMedium.GetTracks()[0].GetNotes();

            RawSheetMusic rawSheetHard = RawJsonToSheetMusicStepParser.MapRawSheetMusicDataToRawSheetMusic(textHard);
            var notesHard = rawSheetHard.GetTracks()[0].GetNotes();

            float duration = notesEasy[notesEasy.Count - 1].GetTime() + 0.5f;

            var sheet = new Sheet(
                TestSheetId,
                SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(notesEasy),
                SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(notesMedium),
                SheetStep.GenerateSheetStepsFromRawSheetMusicNoteList(notesHard),
                duration,
                "Track Custom",
                "Test track",
                SheetType.Free,
                SamplePackId.SamplePackIdRock,
                "test_acc",
                "test_prev"
            );

            return sheet;
        }



    }
}
