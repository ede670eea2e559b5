// Stand-in for the game's server program (TCP game server + HTTP portal), not the real server.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // Args (also --name=value): --accounts PATH  --port 7001  --betting 30  --result 5  --wait 22  --start-delay 3
        //       --alms-threshold 1000  --alms-grant 2000  --alms-cooldown 600
        // Anything else is left to the portal, which gets the whole array.
        public static void Main(string[] args)
        {
            var opt = new ServerOptions();
            string accounts = null;
            int port = 7001;
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i], v = i + 1 < args.Length ? args[i + 1] : null;
                int eq = name.IndexOf('=');
                if (name.StartsWith("--") && eq > 0) { v = name.Substring(eq + 1); name = name.Substring(0, eq); i--; }
                if (v == null) break;
                switch (name)
                {
                    case "--accounts": accounts = v; i++; break;
                    case "--port": port = int.Parse(v); i++; break;
                    case "--betting": opt.BettingSeconds = int.Parse(v); i++; break;
                    case "--result": opt.ResultSeconds = int.Parse(v); i++; break;
                    case "--wait": opt.WaitSeconds = int.Parse(v); i++; break;
                    case "--start-delay": opt.StartDelaySeconds = int.Parse(v); i++; break;
                    case "--alms-threshold": opt.AlmsThreshold = long.Parse(v); i++; break;
                    case "--alms-grant": opt.AlmsGrant = long.Parse(v); i++; break;
                    case "--alms-cooldown": opt.AlmsCooldownSeconds = int.Parse(v); i++; break;
                }
            }
            if (accounts == null)
            {
                accounts = Path.Combine(AppContext.BaseDirectory, "accounts.txt");
                if (!File.Exists(accounts)) accounts = "accounts.txt";
            }
            var store = AccountStore.Load(accounts);
            Console.WriteLine("[game] {0} account(s) from {1}", store.All.Count, File.Exists(accounts) ? Path.GetFullPath(accounts) : accounts + " (missing)");

            var server = new Server(store, opt);
            server.Start(port);
            new Portal(store, args).Start("127.0.0.1", 8080);

            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
            Console.WriteLine("[game] stopped");
        }
    }
}
