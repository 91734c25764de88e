using BRAROTIA.GameEvent;
using Xunit;

namespace DrumsTests.Rules
{
    // What job 22 rests on: the offline cap.
    public class ServerRulesTests
    {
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
