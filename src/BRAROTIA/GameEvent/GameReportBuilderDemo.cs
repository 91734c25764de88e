/*
 * Game report builder whose report adds a free-text demoValue. Reset starts each report at zero
 * duration, not a tutorial, with an empty demo value. It reports under EventType.GameReport.
 */
namespace BRAROTIA.GameEvent
{
    public class GameReportBuilderDemo : GameReportBuilder<GameReportDemo>
    {
        public GameReportBuilderDemo(IGameEventSender eventSender) : base(eventSender)
        {
        }

        public override EventType GameReportEventType
        {
            get => EventType.GameReport;
        }

        public void SetDemoValue(string value)
        {
            // Writes to the report made by the latest Reset; the base constructor calls Reset, so
            // it is set.
            _gameReport.demoValue = value;
        }

        public override void Reset()
        {
            _gameReport = new GameReportDemo
            {
                duration = 0,
                is_tuto = false,
                demoValue = string.Empty
            };
        }
    }
}
