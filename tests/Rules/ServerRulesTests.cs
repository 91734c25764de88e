using System.Linq;
using BRAROTIA.GameEvent;
using DrumsScripts.ApplicationPackage;
using DrumsServer;
using UnityEngine.Networking;
using Xunit;

namespace DrumsTests.Rules
{
    // What jobs 21, 22 and 24 rest on: unreadable answers, the content kept for later runs, the offline cap.
    public class ServerRulesTests : System.IDisposable
    {
        private readonly GameServer _server = new GameServer();

        public ServerRulesTests()
        {
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            UnityWebRequest.ServerOverride = null;
        }

        [Fact]
        public void UnreadableAnswersFromEveryServerStillLetTheStartComplete()
        {
            _server.Unreadable = request => true;
            using var session = new Session(configure: o => o.Server = _server.Url);
            session.Run("wait 12");

            Assert.Contains("$7.99 per week", session.Screen());
            Assert.DoesNotContain("server_groove_01", ApplicationGraph.GetSheetManager().GetAllSheets().Select(s => s.GetId()));
        }

        [Fact]
        public void DownloadedContentStaysOnALaterRunWithoutTheServer()
        {
            var data = Session.NewDataPath();
            try
            {
                using (var first = new Session(data, o => o.Server = _server.Url))
                {
                    first.Run("wait 12");
                }
                _server.Stop();
                using (var second = new Session(data, o => o.Server = _server.Url))
                {
                    second.Run("wait 12");
                    Assert.Contains("server_groove_01", ApplicationGraph.GetSheetManager().GetAllSheets().Select(s => s.GetId()));
                }
            }
            finally
            {
                System.IO.Directory.Delete(data, true);
            }
        }

        [Fact]
        public void AtMostFiftyEventsAreKeptOfflineTheOldestDropped()
        {
            using var session = new Session();
            session.Run("wait 12", "network off");
            for (var i = 0; i < 60; i++)
            {
                GameEventSender.Instance().SendEvent("rule_event", i.ToString());
            }

            var kept = new GameEventStorage().GetSavedEvents();
            Assert.Equal(50, kept.Count);
            Assert.Contains("\"value\":\"10\"", Event.ToJson(kept.GetRange(0, 1)));
            Assert.Contains("\"value\":\"59\"", Event.ToJson(kept.GetRange(49, 1)));
        }
    }
}
