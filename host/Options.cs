/*
 * Turns the host's command-line arguments into an Options object whose field initializers act as
 * the defaults. Flags that take a value read the following argument by pre-incrementing the loop
 * index. A value flag given last therefore throws IndexOutOfRangeException, and any unrecognised
 * argument throws ArgumentException.
 */
using System;
using System.IO;

namespace DrumsHost
{
    /// <summary>
    /// The host's command line: --data FOLDER (persistentDataPath), --server URL (the servers' stand-in, else DRUMS_SERVER),
    /// --demo audio|gameevent|listview|benchmark03 (a demo screen instead of the game), --godmode, --fps.
    /// </summary>
    public class Options
    {
        public string DataPath = Path.Combine(AppContext.BaseDirectory, "data");
        public string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>
        /// Null when DRUMS_SERVER is unset and no --server is given.
        /// </summary>
        public string Server = Environment.GetEnvironmentVariable("DRUMS_SERVER");
        public string Demo;
        public bool GodMode;
        public bool Fps;

        public static Options Parse(string[] args)
        {
            var options = new Options();
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data":
                        // A relative folder is resolved against the current directory. For
                        // example, "--data saves" becomes the absolute path of saves there, not a
                        // folder under the base directory.
                        options.DataPath = Path.GetFullPath(args[++i]);
                        break;
                    case "--server":
                        options.Server = args[++i];
                        break;
                    case "--demo":
                        options.Demo = args[++i];
                        break;
                    case "--godmode":
                        options.GodMode = true;
                        break;
                    case "--fps":
                        options.Fps = true;
                        break;
                    default:
                        throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return options;
        }
    }
}
