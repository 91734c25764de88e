/*
 * Runs the game without a device. Start resets static engine and bridge state, points data,
 * resources and the web server at the options, registers the scenes, loads scene 0 and steps one
 * frame. Execute then plays text commands one line at a time. Most commands act through buttons,
 * input or application events and are followed by one frame of FrameTime, while wait runs frames
 * for a span of seconds. Find, Live and IsSeen limit every lookup to what a player could see, and
 * Describe reports the shown screens with their texts, images, sliders and notes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DrumsScripts.Common.TableView;
using DrumsScripts.InGame;
using DrumsScripts.InGameNote;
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
        /// <summary>
        /// Each step advances 1/30 s, about 0.033 s.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        public readonly Options Options;
        /// <summary>
        /// Set by the quit command or by the application's quitting event; the caller reads it to
        /// stop.
        /// </summary>
        public bool Quit { get; private set; }

        public Game(Options options)
        {
            Options = options;
        }

        public void Start()
        {
            // The code pages that the zip library reads sheet archives with.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // Static state is reset first, so a second Start in the same process begins from fresh
            // state.
            EngineLoop.Reset();
            MNPopup.ResetState();
            MoPubAndroid.ResetState();
            Java.JavaSide.Reset();
            // Paths and the server are set before any scene loads, so objects that read them when
            // they wake see these values.
            Application.SetPersistentDataPath(Options.DataPath);
            Application.quitting += () => Quit = true;
            // When DRUMS_TRACE is set to any value, the stack trace of every logged message goes
            // to standard error.
            if (Environment.GetEnvironmentVariable("DRUMS_TRACE") != null)
            {
                Application.logMessageReceived += (message, trace, type) => Console.Error.WriteLine(trace);
            }
            Resources.DataFolder = Options.ResourcesPath;
            UnityEngine.Networking.UnityWebRequest.ServerOverride = Options.Server;
            Scenes.Register(Options);
            // Scene 0 loads at once, then one frame runs so its objects have started before the
            // first command.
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
                // An exception thrown inside a handler called by reflection arrives wrapped in
                // TargetInvocationException, so the inner one is reported, as in failed: click
                // X.Y: NullReferenceException: message.
                var cause = e is TargetInvocationException { InnerException: not null } ? e.InnerException : e;
                return "failed: " + line.Trim() + ": " + cause.GetType().Name + ": " + cause.Message + "\n";
            }
        }

        private string Play(string line)
        {
            // Splits into at most two parts, so click Row.OnClicked 3 gives click and
            // Row.OnClicked 3; blank lines and lines starting with # print nothing and step no
            // frame.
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
                    // Parsed with the invariant culture, so wait 0.5 takes a dot in any locale;
                    // wait returns before the extra frame below.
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
                    // Any argument but off, none included, means on; pause below reads it the same
                    // way.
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
            // Commands that break out of the switch get one frame so the game reacts before the
            // next line; wait, swipe, screen and quit return before it.
            EngineLoop.Step(FrameTime);
            return output;
        }

        // click Type.Method [argument] [@text]: the handler a scene button would call, on the shown component of that
        // type (the one showing that text); click Name: a Button's press.
        private string Click(string argument)
        {
            // Text after ' @' picks among targets: click Row.OnClicked 2 @Title calls the shown
            // Row whose texts include one ending in =Title, passing 2.
            var at = argument.IndexOf(" @");
            var text = at < 0 ? null : argument.Substring(at + 2);
            var parts = (at < 0 ? argument : argument.Substring(0, at)).Split(' ', 2);
            var dot = parts[0].LastIndexOf('.');
            // Without a dot the word is an object name, and Press on its Button decides whether
            // the click counted.
            if (dot < 0)
            {
                var button = Find(parts[0]).GetComponent<Button>();
                return button != null && button.Press() ? "" : "not clickable: " + parts[0] + "\n";
            }
            var typeName = parts[0].Substring(0, dot);
            var methodName = parts[0].Substring(dot + 1);
            // The type is matched by short name only, and the last match in FindObjectsOfType's
            // order is taken.
            var target = Live<MonoBehaviour>().LastOrDefault(b => b.GetType().Name == typeName &&
                (text == null || Seen(b.gameObject).Any(t => t.EndsWith("=" + text))));
            if (target == null)
            {
                return "not shown: " + typeName + "\n";
            }
            // The first public instance method with that name is taken, whatever its overloads.
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == methodName);
            if (method == null)
            {
                return "no public handler: " + parts[0] + "\n";
            }
            // Every parameter receives the same single argument converted to its type, or a
            // default when none is given.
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
                return "swipe left|right, not " + direction + "\n";
            }
            // Starts at (540, 960) and moves 200 units: a left swipe ends at (340, 960), a right
            // one at (740, 960).
            var from = new Vector2(540, 960);
            var to = from + new Vector2(direction == "left" ? -200 : 200, 0);
            foreach (var (phase, position) in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
            {
                // One touch is queued per frame, so the game reads Began, Moved and Ended on three
                // frames in a row.
                Input.QueueTouches(new Touch { fingerId = 0, phase = phase, position = position });
                EngineLoop.Step(FrameTime);
            }
            return "";
        }

        private static object Convert(string text, Type type)
        {
            if (text == null)
            {
                // Without an argument a value type gets its default (0, false, an enum's zero
                // value), others null.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // Enum names must match the member's exact case; other types go through ChangeType
            // with the invariant culture, and a text that doesn't convert throws, which Execute
            // reports.
            return type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public static GameObject Find(string name)
        {
            // When several shown objects share a name the last wins; with none, the exception
            // becomes a failed line in Execute.
            return Live<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name)
                   ?? throw new ArgumentException("no shown object named " + name);
        }

        // What a player can see and touch: active, enabled, and under no switched-off canvas (a hidden screen's).
        private static IEnumerable<T> Live<T>() where T : Object
        {
            // Only components pass the filter, so a non-component type yields nothing.
            return Object.FindObjectsOfType<T>().Where(c => c is Component component && IsSeen(component));
        }

        private static bool IsSeen(Component component)
        {
            if (!component.gameObject.activeInHierarchy || component is Behaviour { enabled: false })
            {
                return false;
            }
            // Walks from the component to the root: a disabled Canvas or a spare table cell
            // anywhere above it hides it.
            for (var node = component.transform; node != null; node = node.parent)
            {
                if (node.GetComponent<Canvas>() is { enabled: false } || IsSpareCell(node))
                {
                    return false;
                }
            }
            return true;
        }

        // A table view taller than its rows keeps cells that it never lays out: they show no row.
        private static bool IsSpareCell(Transform node)
        {
            // A cell three levels below its TableView is spare when its index in the reusable list
            // is at or past the row count, for example index 12 with 12 rows.
            var table = node.GetComponent<TableViewCell>() != null ? node.parent?.parent?.parent?.GetComponent<TableView>() : null;
            return table != null && ((List<GameObject>)Blank.Get(table, "_reusableCells")).IndexOf(node.gameObject) >= table.TableViewDelegate.NumberOfRows();
        }

        // The visible screens with what they show, and an open popup.
        public string Describe()
        {
            var text = new StringBuilder();
            // A demo scene is shown whole: each of its root objects.
            var screens = Options.Demo != null
                ? Live<Transform>().Where(t => t.parent == null).Select(t => (name: t.name, root: t.gameObject))
                : Live<MonoBehaviour>().Where(IsShownScreen).Select(s => (name: s.GetType().Name, root: s.gameObject));
            foreach (var (name, root) in screens)
            {
                text.Append("[").Append(name).Append("]");
                foreach (var label in Seen(root))
                {
                    text.Append(" | ").Append(label);
                }
                text.AppendLine();
            }
            if (MNPopup.Current != null)
            {
                // One line for the open popup: title, message and its action names in brackets.
                text.AppendLine("popup: " + MNPopup.Current.Title + " — " + MNPopup.Current.Message + " [" +
                                string.Join(", ", MNPopup.Current.ActionNames) + "]");
            }
            return text.ToString();
        }

        private static bool IsShownScreen(MonoBehaviour behaviour)
        {
            if (behaviour is ScreenBehaviour)
            {
                // A ScreenBehaviour counts only while its private visibility is Shown or Showing,
                // so hiding and hidden screens drop out.
                var visibility = Blank.Get(behaviour, "_currentVisibility").ToString();
                return visibility == "Shown" || visibility == "Showing";
            }
            var name = behaviour.GetType().Name;
            return name.EndsWith("Screen") || name.EndsWith("ScreenBehavior") || name.EndsWith("ScreenBehaviour") || name.EndsWith("ConsentDialog");
        }

        // What a player sees of a screen: its texts, then pictures (with a partial fill), sliders, the notes coming down
        // and the lit drum.
        private static IEnumerable<string> Seen(GameObject root)
        {
            // Texts come first; OrderBy keeps the hierarchy order within each group.
            return root.GetComponentsInChildren<Component>().Where(IsSeen)
                .OrderBy(c => c is Text || c is TMPro.TMP_Text ? 0 : 1).Select(Seen).Where(seen => seen != null);
        }

        private static string Seen(Component component)
        {
            // Empty texts and other component types give null and are dropped; an Image named
            // Star1 with sprite star and fill 0.5 gives Star1 (star, fill 0.5).
            return component switch
            {
                Text text when !string.IsNullOrEmpty(text.text) => text.name + "=" + text.text.Replace("\n", " "),
                TMPro.TMP_Text tmp when !string.IsNullOrEmpty(tmp.text) => tmp.name + "=" + tmp.text.Replace("\n", " "),
                Image image => image.name + Details(image.sprite?.name, image.fillAmount < 1 ? "fill " + Number(image.fillAmount) : null,
                    IsLit(image) ? "lit" : null),
                Slider slider => slider.name + Details(slider.value < slider.maxValue ? "value " + Number(slider.value) + " of " + Number(slider.maxValue) : null),
                NoteView note => "note on Drum" + note.DrumViewModel.Id + " in " + Number(TimeToLine(note)) + " s",
                _ => null
            };
        }

        // A drum that the tutorial lights up (its animator's highlight).
        private static bool IsLit(Image image)
        {
            // The drum's object must have an Animator; its tutoHighlight bool marks the lit drum.
            return image.GetComponent<DrumView>() != null && image.GetComponent<Animator>().GetBool(Animator.StringToHash("tutoHighlight"));
        }

        private static string Details(params string[] details)
        {
            var shown = details.Where(d => !string.IsNullOrEmpty(d)).ToArray();
            // Empty details add nothing: (null, fill 0.5) gives ' (fill 0.5)'.
            return shown.Length == 0 ? "" : " (" + string.Join(", ", shown) + ")";
        }

        private static string Number(float value)
        {
            // At most two decimals with a dot: 0.333 prints 0.33 and 2 prints 2.
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        // A note moves down its column with the notes' parent and reaches the line at the bottom of the display zone.
        private static float TimeToLine(NoteView note)
        {
            var height = (float)Blank.Get(Object.FindObjectOfType<InGameScreenBehaviour>(), "_displayHeight");
            // Height above the zone's bottom: the note's y plus its parent's y, plus half the
            // height since the zone is centred; with height 1000 and a sum of 0 that is 500, half
            // of AnticipationTime, and negative heights clamp to 0.
            var above = note.transform.localPosition.y + note.transform.parent.localPosition.y + height / 2;
            return Math.Max(0, above / height * PlayScreens.AnticipationTime);
        }
    }
}
