/*
 * Demo screen whose buttons push test events through the shared GameEventSender. They send a fixed
 * in-app purchase event, a game report built step by step, and a custom event typed into two input
 * fields. Another button registers an interceptor that adds a typed key and value to every later
 * event. Start must run before the report button is used, because it creates the report builder
 * from the sender instance.
 */
using JetBrains.Annotations;

using BRAROTIA.Core.Demo;

using UnityEngine;
using UnityEngine.UI;

namespace BRAROTIA.GameEvent.Demo
{
    public class GameEventDemoScreen : MonoBehaviour
    {

        private GameReportBuilderDemo _gameReportBuilder;

        [SerializeField]
        private InputField _inputEventType;

        [SerializeField]
        private InputField _inputValue;

        [SerializeField]
        private InputField _inputInterceptorKey;
        
        [SerializeField]
        private InputField _inputInterceptorValue;
        
        private void Start()
        {
            // Instance throws when no sender has registered, so the sender's Awake must already
            // have run.
            _gameReportBuilder = new GameReportBuilderDemo(GameEventSender.Instance());
        }

        [UsedImplicitly]
        public void OnBackButtonClicked()
        {
            Router.GoToMainDemoScreen();
        }

        [UsedImplicitly]
        public void OnSendInAppPurchasedEventButtonClicked()
        {
            GameEventSender.Instance().SendEvent(EventType.InappPurchased, "test_in_app_purchased");
        }

        [UsedImplicitly]
        public void OnSendGameReportEventButtonClicked()
        {
            // Reset replaces the report, so each click sends a fresh one; the two increments give
            // a duration of 15.
            _gameReportBuilder.Reset();
            _gameReportBuilder.SetIsTutorial(false);
            _gameReportBuilder.IncrementDuration(5);
            _gameReportBuilder.IncrementDuration(10);
            _gameReportBuilder.SetDemoValue("demo value");
            _gameReportBuilder.SendReport();
        }
        
        [UsedImplicitly]
        public void OnSendCustomEventClicked()
        {
            string eventType = _inputEventType.text;
            string value = _inputValue.text;
            // The fields' text is passed as typed; an empty field gives an empty string, not null.
            GameEventSender.Instance().SendEvent(eventType, value);
        }

        [UsedImplicitly]
        public void OnAddInterceptorClicked()
        {
            string key = _inputInterceptorKey.text;
            string value = _inputInterceptorValue.text;
            // Each click adds a new instance, and AddInterceptor's Contains check compares
            // references, so repeated keys are not filtered. If the typed key is already on the
            // builder, such as "event_type", Put throws when the next event is sent.
            GameEventSender.Instance().AddInterceptor(new CustomInterceptor(key, value));
        }
    }

    /// <summary>
    /// Writes one fixed string field onto every event builder it is given.
    /// </summary>
    internal class CustomInterceptor : EventInterceptor
    {
        private readonly string _key;
        private readonly string _value;

        public CustomInterceptor(string key, string value)
        {
            _key = key;
            _value = value;
        }

        public void Intercept(Event.Builder builder)
        {
            builder.Put(_key, _value);
        }
    }
}
