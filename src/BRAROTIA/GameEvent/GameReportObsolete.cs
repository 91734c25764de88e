/*
 * Report data plus a builder base that accumulates duration and a tutorial flag. SendReport sends
 * the report as one event whose value is the report's JsonUtility JSON. Subclasses create the
 * report in Reset and may override the event type or the value serialization.
 */
using System;

namespace BRAROTIA.GameEvent
{
    [Serializable]
    [Obsolete("The GameReport Feature is now deprecated, you should simply user Event.Builder to create this type of report")]
    public class GameReport
    {
        public float duration;
        public bool is_tuto;
    }
    
    [Obsolete("The GameReport Feature is now deprecated, you should simply user Event.Builder to create this type of report")]
    public abstract class GameReportBuilder<ReportType> where ReportType : GameReport
    {
        protected readonly IGameEventSender _eventSender;
        protected ReportType _gameReport { get; set; }

        public abstract void Reset();

        public GameReportBuilder(IGameEventSender eventSender)
        {
            _eventSender = eventSender;
            // The virtual Reset runs here, before the subclass constructor body, so a subclass
            // Reset must not rely on fields that body sets.
            Reset();
        }

        public virtual EventType GameReportEventType
        {
            get => EventType.GameReport;
        }
        
        public void SetDuration(float duration)
        {
            _gameReport.duration = duration;
        }
        
        public void IncrementDuration(float deltaTime)
        {
            // Reset, then 5 and 10, gives 15; SendReport does not reset, so sending again without
            // Reset keeps the running total.
            _gameReport.duration += deltaTime;
        }
        
        public void SetIsTutorial(bool isTutorial)
        {
            _gameReport.is_tuto = isTutorial;
        }

        protected virtual string BuildReportValues()
        {
            // Fields of the report object, including subclass fields such as demoValue, become the
            // JSON value string.
            return UnityEngine.JsonUtility.ToJson(_gameReport);
        }
        
        public void SendReport()
        {
            _eventSender.SendEvent(GameReportEventType, BuildReportValues());
        }
    }
}
