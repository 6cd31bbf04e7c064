// Stand-in for the game's REST server: command line start, `GameServer <port> [seed.json]`.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Starts the server on the given port with the seed, then blocks forever.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [seed.json]");
                return 2;
            }
            string seed = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json");
            var server = new Server(seed) { Log = Console.Out };
            port = server.Start(port);
            Console.WriteLine("GameServer listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
