using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DrumsScripts.Screen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DrumsHost
{
    /// <summary>
    /// Unity's part: sets the data folders, registers the scenes, runs the frame loop and plays typed commands.
    /// </summary>
    public class Game
    {
        public const float FrameTime = 1f / 30f;

        public readonly Options Options;
        public bool Quit { get; private set; }

        public Game(Options options)
        {
            Options = options;
        }

        public void Start()
        {
            // The code pages that the zip library reads sheet archives with.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            EngineLoop.Reset();
            MNPopup.ResetState();
            MoPubAndroid.ResetState();
            Java.JavaSide.Reset();
            Application.SetPersistentDataPath(Options.DataPath);
            Application.quitting += () => Quit = true;
            if (Environment.GetEnvironmentVariable("DRUMS_TRACE") != null)
            {
                Application.logMessageReceived += (message, trace, type) => Console.Error.WriteLine(trace);
            }
            Resources.DataFolder = Options.ResourcesPath;
            UnityEngine.Networking.UnityWebRequest.ServerOverride = Options.Server;
            Scenes.Register(Options);
            SceneManager.LoadNow(0);
            EngineLoop.Step(FrameTime);
        }

        public void Wait(float seconds)
        {
            EngineLoop.Run(seconds, FrameTime);
        }

        // Plays one command line and returns what it prints: a command that fails prints one line and the game goes on.
        public string Execute(string line)
        {
            try
            {
                return Play(line);
            }
            catch (Exception e)
            {
                var cause = e is TargetInvocationException { InnerException: not null } ? e.InnerException : e;
                return "failed: " + line.Trim() + ": " + cause.GetType().Name + ": " + cause.Message + "\n";
            }
        }

        private string Play(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return "";
            }
            var argument = words.Length > 1 ? words[1].Trim() : "";
            string output = "";
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                    return "";
                case "click":
                    output = Click(argument);
                    break;
                case "press":
                    EventSystem.SendPointerDown(Find(argument));
                    break;
                case "release":
                    EventSystem.SendPointerUp(Find(argument));
                    break;
                case "swipe":
                    return Swipe(argument);
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "focus":
                    EngineLoop.SendApplicationFocus(argument != "off");
                    break;
                case "pause":
                    EngineLoop.SendApplicationPause(argument != "off");
                    break;
                case "network":
                    Application.internetReachability = argument == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "popup":
                    MNPopup.PressAction(argument);
                    break;
                case "screen":
                    return Describe();
                case "quit":
                    Quit = true;
                    return "";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
            EngineLoop.Step(FrameTime);
            return output;
        }

        // click Type.Method [argument] [@text]: the handler a scene button would call, on the shown component of that
        // type (the one showing that text); click Name: a Button's press.
        private string Click(string argument)
        {
            var at = argument.IndexOf(" @");
            var text = at < 0 ? null : argument.Substring(at + 2);
            var parts = (at < 0 ? argument : argument.Substring(0, at)).Split(' ', 2);
            var dot = parts[0].LastIndexOf('.');
            if (dot < 0)
            {
                var button = Find(parts[0]).GetComponent<Button>();
                return button != null && button.Press() ? "" : "not clickable: " + parts[0] + "\n";
            }
            var typeName = parts[0].Substring(0, dot);
            var methodName = parts[0].Substring(dot + 1);
            var target = Live<MonoBehaviour>().LastOrDefault(b => b.GetType().Name == typeName &&
                (text == null || Texts(b.gameObject).Any(t => t.EndsWith("=" + text))));
            if (target == null)
            {
                return "not shown: " + typeName + "\n";
            }
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == methodName);
            if (method == null)
            {
                return "no public handler: " + parts[0] + "\n";
            }
            var arguments = method.GetParameters()
                .Select(p => Convert(parts.Length > 1 ? parts[1] : null, p.ParameterType))
                .ToArray();
            method.Invoke(target, arguments);
            return "";
        }

        // A finger swiped across the screen: down, moved, up, one frame each, read by the game through Input.touches.
        private string Swipe(string direction)
        {
            if (direction != "left" && direction != "right")
            {
                return "swipe left or swipe right\n";
            }
            var from = new Vector2(540, 960);
            var to = from + new Vector2(direction == "left" ? -200 : 200, 0);
            foreach (var (phase, position) in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
            {
                Input.QueueTouches(new Touch { fingerId = 0, phase = phase, position = position });
                EngineLoop.Step(FrameTime);
            }
            return "";
        }

        private static object Convert(string text, Type type)
        {
            if (text == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public static GameObject Find(string name)
        {
            return Live<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name)
                   ?? throw new ArgumentException("no shown object named " + name);
        }

        // What a player can see and touch: active, enabled, and under no switched-off canvas (a hidden screen's).
        private static IEnumerable<T> Live<T>() where T : Object
        {
            return Object.FindObjectsOfType<T>().Where(c => c is Component component && IsSeen(component));
        }

        private static bool IsSeen(Component component)
        {
            if (!component.gameObject.activeInHierarchy || component is Behaviour { enabled: false })
            {
                return false;
            }
            for (var node = component.transform; node != null; node = node.parent)
            {
                if (node.GetComponent<Canvas>() is { enabled: false })
                {
                    return false;
                }
            }
            return true;
        }

        // The visible screens with their texts, and an open popup.
        public string Describe()
        {
            var text = new StringBuilder();
            foreach (var screen in Live<MonoBehaviour>().Where(IsShownScreen))
            {
                text.Append("[").Append(screen.GetType().Name).Append("]");
                foreach (var label in Texts(screen.gameObject))
                {
                    text.Append(" | ").Append(label);
                }
                text.AppendLine();
            }
            if (MNPopup.Current != null)
            {
                text.AppendLine("popup: " + MNPopup.Current.Title + " — " + MNPopup.Current.Message + " [" +
                                string.Join(", ", MNPopup.Current.ActionNames) + "]");
            }
            return text.ToString();
        }

        private static bool IsShownScreen(MonoBehaviour behaviour)
        {
            if (behaviour is ScreenBehaviour)
            {
                var visibility = Blank.Get(behaviour, "_currentVisibility").ToString();
                return visibility == "Shown" || visibility == "Showing";
            }
            var name = behaviour.GetType().Name;
            return name.EndsWith("Screen") || name.EndsWith("ScreenBehavior") || name.EndsWith("ScreenBehaviour") || name.EndsWith("ConsentDialog");
        }

        private static IEnumerable<string> Texts(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<Component>())
            {
                string value = component switch
                {
                    Text text when text.enabled => text.text,
                    TMPro.TMP_Text tmp when tmp.enabled => tmp.text,
                    _ => null
                };
                if (!string.IsNullOrEmpty(value))
                {
                    yield return component.name + "=" + value.Replace("\n", " ");
                }
            }
        }
    }
}
