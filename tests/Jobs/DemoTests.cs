/*
 * Starts the game host on one demo screen at a time by setting the Demo option of a Session,
 * drives it with click, press and wait commands, and then inspects what the demo produced. The
 * audio checks read the recorded engine state: the players of the single AudioEngine,
 * SamplerUnit.Played and SamplingSynthUnit.Notes. The game-event tests also start a local
 * GameServer, pass its URL as the Server option, and read the events it received only after the
 * session has been disposed. The list-view and benchmark checks look up scene objects directly.
 */
using System.Linq;
using BRAROTIA.Labs.UI.ListView;
using DrumsServer;
using Java.MusicGaming;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DrumsTests.Jobs
{
    /// <summary>
    /// Job 27: the demo screens, each started by the host's --demo option as scene 0.
    /// </summary>
    public class DemoTests
    {
        [Fact]
        public void AudioDemoLoadsAndPlaysMusicSamplesAndSynthNotes()
        {
            using (var session = new Session(configure: o => o.Demo = "audio"))
            {
                // Each load click is followed by a wait of 0.5 before the button that plays what
                // was loaded.
                session.Run("wait 0.5", "click AudioDemoScreen.OnMultiPlayer0LoadButtonClicked", "wait 0.5",
                    "click AudioDemoScreen.OnMultiPlayer0PlayButtonClicked",
                    "click AudioDemoScreen.OnSamplerLoadSampleButtonClicked", "wait 0.5",
                    "click AudioDemoScreen.OnSamplerStartSampleAButtonClicked",
                    "click AudioDemoScreen.OnSamplerStartSampleBButtonClicked",
                    "click AudioDemoScreen.OnSamplingSynthLoadGuitarInstrumentButtonClicked", "wait 0.5",
                    "click AudioDemoScreen.OnSamplingSynthTrack0Note92OnButtonClicked",
                    "click AudioDemoScreen.OnSamplingSynthTrack0Note92OffButtonClicked");
                // Single() also requires that exactly one audio engine exists at this point.
                var player = AudioEngine.Engines.Single().MultiPlayer.Players[0];
                Assert.Contains("gd1_preview", player.File);
                Assert.True(player.Playing);
                // Only the two start clicks add samples, and they are recorded in click order: A
                // first, then B.
                Assert.Equal(2, SamplerUnit.Played.Count);
                Assert.Equal("SamplesBRAROTIA/reward_unicorn_1.opus", SamplerUnit.Played[0]);
                Assert.EndsWith("/shape_of_you_fx.opus", SamplerUnit.Played[1]);
                // Both note buttons name track 0 and note 92, and those two numbers appear in each
                // recorded entry.
                Assert.Equal(new[] { "on 0 92 80", "off 0 92" }, SamplingSynthUnit.Notes);
                Assert.Contains("External Sample B duration:", session.Screen());

                // The scenario runs during the 20-second wait and must play that sample eight
                // times within it.
                session.Run("click AudioDemoScreen.OnSamplerRunScenarioButtonClick", "wait 20");
                Assert.Equal(8, SamplerUnit.Played.Count(p => p.EndsWith("ShapeOfYou_mid43_Fx_1.opus")));

                session.Run("click AudioDemoScreen.OnBackButtonClicked", "wait 0.5");
                // After the back button and the wait, slot 0 holds a different player object from
                // the one captured above.
                Assert.NotSame(player, AudioEngine.Engines.Single().MultiPlayer.Players[0]);
            }
        }

        [Fact]
        public void GameEventDemoSendsEventsAndGameReport()
        {
            using (var server = new GameServer())
            {
                var url = server.Start();
                // The events are checked only after this session's using block ends, which follows
                // the final 3-second wait.
                using (var session = new Session(configure: o => { o.Demo = "gameevent"; o.Server = url; }))
                {
                    session.Run("wait 0.5", "click GameEventDemoScreen.OnSendInAppPurchasedEventButtonClicked",
                        "click GameEventDemoScreen.OnSendGameReportEventButtonClicked",
                        "click GameEventDemoScreen.OnAddInterceptorClicked",
                        "click GameEventDemoScreen.OnSendCustomEventClicked", "wait 3");
                }
                var events = server.Events;
                Assert.Contains(events, e => e.EventType == "inapp_purchased");
                Assert.Contains(events, e => e.EventType == "game_report" && e.Json.Contains("demo value"));
                // The interceptor is added before the custom event is sent, and
                // demo_interceptor_value is expected only in that custom event.
                Assert.Contains(events, e => e.EventType == "demo_custom_event" && e.Json.Contains("demo_interceptor_value"));
            }
        }

        [Fact]
        public void GameEventDemoSendsATypedValueAndInterceptorKeyAsTyped()
        {
            using (var server = new GameServer())
            {
                var url = server.Start();
                using (var session = new Session(configure: o => { o.Demo = "gameevent"; o.Server = url; }))
                {
                    session.Run("wait 0.5");
                    // The two input fields are reached by name through DrumsHost.Blank.Get. The
                    // text put in them contains a newline, backslashes and quotes, so parsing the
                    // received JSON shows whether these characters survive encoding.
                    var screen = Object.FindObjectOfType<BRAROTIA.GameEvent.Demo.GameEventDemoScreen>();
                    ((InputField)DrumsHost.Blank.Get(screen, "_inputValue")).text = "line 1\nC:\\demo\\";
                    ((InputField)DrumsHost.Blank.Get(screen, "_inputInterceptorKey")).text = "say \"hi\"";
                    session.Run("click GameEventDemoScreen.OnAddInterceptorClicked", "click GameEventDemoScreen.OnSendCustomEventClicked", "wait 3");
                }
                // Single() also requires that exactly one custom event reached the server.
                var sent = System.Text.Json.Nodes.JsonNode.Parse(server.Events.Single(e => e.EventType == "demo_custom_event").Json);
                Assert.Equal("line 1\nC:\\demo\\", (string)sent["value"]);
                // The text typed as the interceptor key comes back as a property name, and the
                // interceptor's value is stored under it.
                Assert.Equal("demo_interceptor_value", (string)sent["say \"hi\""]);
            }
        }

        [Fact]
        public void ListViewDemoFillsItsListWithAFooter()
        {
            using (var session = new Session(configure: o => o.Demo = "listview"))
            {
                session.Run("wait 0.5");
                // The layout group's children are the list rows in order, and the footer is the
                // last of them.
                var container = Object.FindObjectOfType<StaticListView>().InternalVerticalLayoutGroup.transform;
                var rows = Enumerable.Range(0, container.childCount).Select(container.GetChild).ToList();
                Assert.Equal(new[] { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan },
                    rows.Take(5).Select(r => r.GetComponent<BRAROTIA.Labs.UI.ListView.Demo.ColorItemView>().InternalImage.color));
                Assert.Equal("Footer", rows.Last().GetComponentInChildren<Text>().text);
                Assert.Equal(6, rows.Count);
                // The expected height is 5 × 60 + 50 = 350, which fits five colour rows of 60 and
                // one footer of 50.
                Assert.Equal(5 * 60 + 50, ((RectTransform)container).sizeDelta.y);

                // "(Clone)" is the suffix that Unity gives to the name of an instantiated prefab
                // copy.
                session.Run("press ColorFooter(Clone)");
                Assert.Contains(Debug.Messages, m => m.message == "Footer has been clicked");
            }
        }

        [Fact]
        public void Benchmark03SpawnsItsLabels()
        {
            using (var session = new Session(configure: o => o.Demo = "benchmark03"))
            {
                session.Run("wait 0.5");
                var labels = Object.FindObjectsOfType<TextMeshPro>();
                Assert.Equal(12, labels.Length);
                Assert.All(labels, l => Assert.Equal("@", l.text));
            }
        }
    }
}
