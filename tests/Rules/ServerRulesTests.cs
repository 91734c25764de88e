/*
 * Checks persisted game rules against the storage and content code: the offline event store's cap,
 * the sheet-id lists the content provider saves, which patches yield sheets, and the move of an
 * older A/B variation file into the A/B storage. The event test runs a full Session driven by host
 * commands. The other three build a World, so the code under test reads and writes a fresh
 * persistent data folder that is deleted again on dispose.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BRAROTIA.GameEvent;
using DrumsScripts.AbTest;
using DrumsScripts.AdditionalContent;
using DrumsScripts.Async;
using DrumsScripts.Event;
using DrumsScripts.OnBoarding;
using DrumsScripts.Patch;
using DrumsScripts.Sheet;
using DrumsScripts.Sheet.Parser;
using UnityEngine;
using Xunit;

namespace DrumsTests.Rules
{
    // What jobs 21, 22 and 24 rest on: the kept sheet lists, the offline cap, the A/B storage.
    public class ServerRulesTests
    {
        [Fact]
        public void AtMostFiftyEventsAreKeptOfflineTheOldestDropped()
        {
            using var session = new Session();
            // Twelve seconds of game time let startup finish before the network is cut, so the
            // events sent next are kept offline.
            session.Run("wait 12", "network off");
            for (var i = 0; i < 60; i++)
            {
                // Each event carries its loop index as its value, which lets the assertions tell
                // which fifty were kept.
                GameEventSender.Instance().SendEvent("rule_event", i.ToString());
            }

            var kept = new GameEventStorage().GetSavedEvents();
            // Sixty sent against a cap of fifty drops 60 - 50 = 10 events. The values 0 to 9 are
            // the oldest, so the first kept one is 10 and the last, at index 49, is 59.
            Assert.Equal(50, kept.Count);
            Assert.Contains("\"value\":\"10\"", Event.ToJson(kept.GetRange(0, 1)));
            Assert.Contains("\"value\":\"59\"", Event.ToJson(kept.GetRange(49, 1)));
        }

        [Fact]
        public void SheetListsClearedWithNullReadBackEmptyOnTheNextStart()
        {
            using var world = new World();
            var module = new AdditionalContentModule();
            var provider = module.ProvideAdditionalContentProvider(Fake<AsyncJobExecutor>.Make().It, Fake<EventManager>.Make().It);
            // A non-empty order is saved first, so the null below has something to clear rather
            // than an empty list that was never written.
            provider.SetSheetIdsOrder(new List<string> { "server_groove_01" });
            provider.SetSheetIdsOrder(null);
            provider.SetNewSheetIds(null);

            // A second provider from the same module plays the next start, and null must come back
            // from it as an empty list, not as null.
            var restarted = module.ProvideAdditionalContentProvider(Fake<AsyncJobExecutor>.Make().It, Fake<EventManager>.Make().It);
            Assert.Empty(restarted.GetSheetIdsOrder());
            Assert.Empty(restarted.GetNewSheetIds());
        }

        [Fact]
        public void APatchWhoseSheetAndConfigCountsDifferGivesNoSheetAndTheOtherPatchesStillGiveTheirs()
        {
            using var world = new World();
            var music = ScriptableObject.CreateInstance<RawSheetMusicData>();
            music.SheetMusicId = "basic_beat";
            // All three difficulties share one sheet asset; only the counts in the patch lists
            // matter here.
            music.EasySheetMusicFile = music.MediumSheetMusicFile = music.HardSheetMusicFile = Resources.Load<TextAsset>("Sheets/basic_beat/easy");
            var config = new RawSheetConfig("Basic Beat", "basic_beat", "basic_beat_acc", "basic_beat_prev", "Free", "SamplePackIdRock", "Rock");
            var wrong = ScriptableObject.CreateInstance<PatchData>();
            wrong.RawSheetMusicDatas = new List<RawSheetMusicData> { music };
            // One music entry but no config: the counts 1 and 0 differ, so this patch must give no
            // sheet.
            wrong.RawSheetConfigs = new List<RawSheetConfig>();
            var right = ScriptableObject.CreateInstance<PatchData>();
            right.RawSheetMusicDatas = new List<RawSheetMusicData> { music };
            right.RawSheetConfigs = new List<RawSheetConfig> { config };
            var list = ScriptableObject.CreateInstance<PatchDataList>();
            list.Patches = new List<PatchData> { wrong, right };

            // Exactly one basic_beat shows that the mismatched patch neither threw nor added an
            // entry, while the matching one still gave its sheet.
            Assert.Equal(new[] { "basic_beat" }, PatchDataList.ExtractSheet(list).ConvertAll(s => s.GetId()));
        }

        [Fact]
        public void AnOldVariationFileIsMovedIntoTheAbStorageBesideTheValuesAlreadyThere()
        {
            using var world = new World();
            // Both files are written with BinaryFormatter before any storage is created. The
            // current A/B file already holds other_test = b.
            using (var file = File.Create(Path.Combine(world.DataPath, "ab-test-storage")))
            {
                new BinaryFormatter().Serialize(file, new Dictionary<string, string> { ["other_test"] = "b" });
            }
            using (var file = File.Create(Path.Combine(world.DataPath, "variation-storage")))
            {
                // The older file holds one key-value container, for the onboarding test.
                new BinaryFormatter().Serialize(file, new VariationStorageContainer(AbTestConst.OnBoardingAbTestKey, "control"));
            }

            // The new instance must answer from both sources: control from the moved file and b
            // from the values already present.
            var storage = new AbTestStoragePersistent();
            Assert.Equal(("control", "b"), (storage.GetAbTestValueForKey(AbTestConst.OnBoardingAbTestKey), storage.GetAbTestValueForKey("other_test")));
            // The old file is deleted once its value has been moved.
            Assert.False(File.Exists(Path.Combine(world.DataPath, "variation-storage")));
            // A fresh instance still reads b, so merging the moved value did not overwrite what
            // was saved before.
            Assert.Equal("b", new AbTestStoragePersistent().GetAbTestValueForKey("other_test"));
        }
    }
}
