// Stand-in for the game's servers, as a console program: dotnet run --project stubs/Server -- --port 5080 [--data folder]
using System;
using System.Threading;

namespace DrumsServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--data")
                {
                    data = args[++i];
                }
            }

            var stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            using (var server = new GameServer(data))
            {
                Console.WriteLine("Drums server listening on " + server.Start(port) + " (sheets: " + string.Join(", ", server.Content.SheetIds) + ")");
                stopped.Wait();
            }
        }
    }
}
