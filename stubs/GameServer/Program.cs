// Stand-in for the game's ranking and save server: the console start.
// dotnet run --project stubs/GameServer -- --port 5080 --data stubs/GameServer/operator.json
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[++i]);
                else if (args[i] == "--data")
                    data = args[++i];
            }

            using (GameServerHost host = GameServerHost.Start(port, data))
            {
                host.Log = Console.WriteLine;
                Console.WriteLine("GameServer listening on " + host.Url + (data != null ? " (operator data: " + data + ")" : string.Empty));

                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
