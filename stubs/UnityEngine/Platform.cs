// Stand-in for Unity's Time, Debug, Application, Screen, SystemInfo and QualitySettings: a fixed-step clock and plain settings the host sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        // The game never scales time, so real time follows the same fixed-step clock.
        public static float realtimeSinceStartup => time;

        /// <summary>
        /// The host chooses each frame's step, while Unity measures deltaTime from the real frame
        /// time.
        /// </summary>
        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }

        internal static void ResetClock()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        // Where log lines go (the host may silence or redirect them); tests read Messages.
        public static TextWriter Output { get; set; } = Console.Error;

        public static readonly List<(LogType type, string message)> Messages = new List<(LogType, string)>();

        /// <summary>
        /// Fixed at false here, while Unity reports true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        private static void Write(LogType type, string message, string stackTrace = "")
        {
            lock (Messages)
            {
                Messages.Add((type, message));
                if (Messages.Count > 10000)
                {
                    Messages.RemoveRange(0, 5000);
                }
            }
            Output?.WriteLine($"[{type}] {message}");
            Application.RaiseLog(message, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");

        internal static void ClearMessages()
        {
            lock (Messages)
            {
                Messages.Clear();
            }
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English, French
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string _persistentDataPath;

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        // The URLs passed to OpenURL, oldest first (the host and tests read them).
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string persistentDataPath => _persistentDataPath ??= DefaultDataPath();

        // The game keeps paths made from persistentDataPath in static fields, built once a process: the path it reads is
        // a link of this process that points at the folder set last, so each session of a process gets its own folder.
        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            var link = Path.Combine(Path.GetTempPath(), "drums-data-" + Environment.ProcessId);
            if (new FileInfo(link).LinkTarget != null)
            {
                File.Delete(link);
            }
            Directory.CreateSymbolicLink(link, Path.GetFullPath(path));
            _persistentDataPath = link;
        }

        private static string DefaultDataPath()
        {
            var path = Path.Combine(Path.GetTempPath(), "drums-persistent");
            Directory.CreateDirectory(path);
            return path;
        }

        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.brarotia.drums";
        public static string productName { get; set; } = "Drums";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // No browser is opened; the URL is recorded and printed to standard output.
            OpenedUrls.Add(url);
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            // Only the quitting event is raised and the exit code is ignored, so the process keeps
            // running, unlike a Unity player, which exits.
            quitting?.Invoke();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ResetState()
        {
            OpenedUrls.Clear();
            quitting = null;
            logMessageReceived = null;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            Debug.ClearMessages();
        }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        internal static void ResetState()
        {
            width = 1920;
            height = 1080;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static string deviceUniqueIdentifier { get; set; } = "00000000-0000-4000-8000-000000000001";
        public static int systemMemorySize { get; set; } = 4096;
        public static int graphicsMemorySize { get; set; } = 1024;
    }

    public static class QualitySettings
    {
        private static int _level = 3;

        /// <summary>
        /// The list is fixed here, while Unity takes these names from the project's quality
        /// settings.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() => _level;

        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = Mathf.Clamp(index, 0, names.Length - 1);

        internal static void ResetState() => _level = 3;
    }
}
