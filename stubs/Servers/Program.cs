// Starts the stand-ins for the servers the program calls, on 127.0.0.1, and runs until stopped
// (Ctrl+C or kill). Usage:
//   mono Servers.exe [--port N] [--dir DIR]
//   N (default 18471): the update server's port; error reports N+1, online effects N+2, YouTube N+3,
//     Facebook N+4. The program's App.config points at the default ports.
//   DIR (default zalralix-servers in the temp folder): collections/ holds the online effect
//     collections served; reports/ and uploads/ receive error reports and videos.
using System;
using System.IO;
using System.Threading;

namespace StandInServers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 18471;
            string dir = Path.Combine(Path.GetTempPath(), "zalralix-servers");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port" && int.TryParse(args[i + 1], out port))
                {
                    continue;
                }
                if (args[i] == "--dir")
                {
                    dir = args[i + 1];
                    continue;
                }
                Console.Error.WriteLine("usage: Servers.exe [--port N] [--dir DIR]");
                return 2;
            }
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: Servers.exe [--port N] [--dir DIR]");
                return 2;
            }
            dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(Path.Combine(dir, "collections"));

            StandInServer[] servers =
            {
                new UpdateServer(Address(port), dir),
                new ErrorReportServer(Address(port + 1), dir),
                new OnlineEffectsServer(Address(port + 2), dir),
                new YoutubeServer(Address(port + 3), dir),
                new FacebookServer(Address(port + 4), dir),
            };
            foreach (StandInServer server in servers)
            {
                server.Start();
                Console.WriteLine(server.Name + " on " + server.Address);
            }
            Console.WriteLine("data folder: " + dir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static string Address(int port)
        {
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
