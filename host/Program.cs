using System;

namespace DrumsHost
{
    /// <summary>
    /// The start: builds scene 0 like Unity loading the first scene, then plays the commands read from standard input,
    /// one a line (wait N, click Type.Method [arg] or click ButtonName, press NAME, release NAME, back, focus on|off,
    /// swipe left|right, pause on|off, network on|off, popup ACTION, screen, quit).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new Game(Options.Parse(args));
            game.Start();
            string line;
            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                Console.Write(game.Execute(line));
            }
            return 0;
        }
    }
}
