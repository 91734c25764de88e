using System;
using System.Collections.Generic;
using BRAROTIA.Audio.Demo;
using BRAROTIA.GameEvent;
using BRAROTIA.GameEvent.Demo;
using BRAROTIA.Labs.UI.ListView;
using BRAROTIA.Labs.UI.ListView.Demo;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DrumsHost
{
    /// <summary>
    /// The demo scenes under src/BRAROTIA and the TMPro example, started by --demo NAME instead of the game.
    /// Each is scene 0 of its build, the main demo screen that BRAROTIA.Core.Demo.Router goes back to.
    /// </summary>
    public static class Demos
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
        {
            ["audio"] = BuildAudio,
            ["gameevent"] = BuildGameEvent,
            ["listview"] = BuildListView,
            ["benchmark03"] = BuildBenchmark03
        };

        // Registers the demo scene of that name as scene 0; false when there is none.
        public static bool Register(string name)
        {
            if (!Builders.TryGetValue(name, out var build))
            {
                return false;
            }
            SceneManager.RegisterScene(0, name, build);
            return true;
        }

        // The screen with its audio engine factory; the samples and music are the shipped resources it names. The loading
        // message sits in the loading container, shown while something loads.
        private static void BuildAudio()
        {
            var screen = Blank.Make<AudioDemoScreen>("AudioDemoScreen");
            var container = (GameObject)Blank.Get(screen, "_loadingContainer");
            ((Text)Blank.Get(screen, "_loadingMessage")).transform.SetParent(container.transform, false);
            container.SetActive(false);
        }

        // The sender with its settings asset, and the screen with its input fields as the scene fills them in.
        private static void BuildGameEvent()
        {
            var sender = Blank.Make<GameEventSender>("GameEventSender");
            sender.InternalGameEventSettings.EndPointUrlForProduction = Scenes.EventsEndPoint;
            sender.InternalGameEventSettings.EndPointUrlForDevelopment = Scenes.EventsEndPoint;
            var screen = Blank.Make<GameEventDemoScreen>("GameEventDemoScreen");
            ((InputField)Blank.Get(screen, "_inputEventType")).text = "demo_custom_event";
            ((InputField)Blank.Get(screen, "_inputValue")).text = "demo custom value";
            ((InputField)Blank.Get(screen, "_inputInterceptorKey")).text = "demo_key";
            ((InputField)Blank.Get(screen, "_inputInterceptorValue")).text = "demo_interceptor_value";
        }

        // The list with its row and footer prefabs (heights the list adds up), the colours and the layout spacing.
        private static void BuildListView()
        {
            var row = Blank.Prefab<ColorItemView>("ColorItem");
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 50);
            var footer = Blank.Prefab<ColorFooterView>("ColorFooter");
            footer.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);

            var demo = Blank.NewObject("ListViewDemo").AddComponent<ListViewDemoMainBehaviour>();
            demo.InternalBinder = Unfilled<ColorItemBinder>("ColorItemBinder", demo);
            demo.InternalBinder.InternalPrefab = row;
            demo.InternalColorFooterBinder = Unfilled<ColorFooterBinder>("ColorFooterBinder", demo);
            demo.InternalColorFooterBinder.ColorFooterView = footer;
            demo.InternalColors = new List<Color> { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan };
            demo.InternalStaticListView = Blank.Make<StaticListView>("StaticListView", demo);
            demo.InternalStaticListView.InternalVerticalLayoutGroup.spacing = 10;
        }

        // A component whose references are all set by hand (its prefab stays the asset, not a blank child).
        private static T Unfilled<T>(string name, Component parent) where T : Component
        {
            var gameObject = Blank.NewObject(name);
            gameObject.transform.SetParent(parent.transform, false);
            return gameObject.AddComponent<T>();
        }

        private static void BuildBenchmark03()
        {
            Blank.Make<Benchmark03>("Benchmark03");
        }
    }
}
