/*
 * Minimal game report builder over the base GameReport type. Reset sets duration 0 and not
 * tutorial, and the event type is the base default.
 */
namespace BRAROTIA.GameEvent
{
    public class GameReportBuilderTest : GameReportBuilder<GameReport>
    {
        public GameReportBuilderTest(IGameEventSender eventSender) : base(eventSender)
        {
        }

        public override void Reset()
        {
            _gameReport = new GameReport
            {
                duration = 0,
                is_tuto = false
            };
        }
    }
}
