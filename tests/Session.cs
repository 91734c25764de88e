using System;
using System.IO;
using System.Text;
using DrumsHost;
using UnityEngine;

namespace DrumsTests
{
    /// <summary>
    /// The game started the way the host starts it, on its own data folder, driven by the host's commands.
    /// </summary>
    public class Session : IDisposable
    {
        public readonly Game Game;
        private readonly bool _ownsData;

        public Session(string dataPath = null, Action<Options> configure = null)
        {
            var options = new Options();
            _ownsData = dataPath == null;
            options.DataPath = dataPath ?? NewDataPath();
            configure?.Invoke(options);
            Game = new Game(options);
            Game.Start();
        }

        public string DataPath => Game.Options.DataPath;

        // The onboarding's pages, as a first-run player leaves them with Next (no server: no purchase page).
        public static readonly string[] Onboarding =
        {
            "wait 8", "click NextButton", "wait 1", "click NextButton", "wait 1", "click NextButton", "wait 3"
        };

        // A first run taken through the onboarding to the catalogue.
        public static Session AtCatalogue(Action<Options> configure = null)
        {
            var session = new Session(null, configure);
            session.Run(Onboarding);
            return session;
        }

        public static string NewDataPath()
        {
            return Path.Combine(Path.GetTempPath(), "drums-test-" + Guid.NewGuid().ToString("N"));
        }

        // Plays the commands one after another and returns all they printed.
        public string Run(params string[] commands)
        {
            var output = new StringBuilder();
            foreach (var command in commands)
            {
                output.Append(Game.Execute(command));
            }
            return output.ToString();
        }

        public string Screen()
        {
            return Game.Describe();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            if (_ownsData && Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
