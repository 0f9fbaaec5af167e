// Stand-in for the game's server: the console program. Starts a GameServer on 127.0.0.1 (gate
// port ixlabex.Global.GATE_SERVER_PORT, GM port Global.GM管理端口, or --port / --gm-port) with the
// client's data (AnimationOrTween/StreamingAssets and Resources), then calls Tick with the real
// elapsed seconds about every 20 ms until Ctrl+C (or SIGTERM). Settings: GM_ACCOUNT, GM_PASSWORD,
// PVP_OPEN_HOURS.
using System;
using System.Diagnostics;
using System.Threading;

namespace GameServerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int gate = -1, gm = -1;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") gate = int.Parse(args[++i]);
                else if (args[i] == "--gm-port") gm = int.Parse(args[++i]);
            }
            // The client reads persistent data before StreamingAssets; the server reads the
            // repository's files only.
            UnityEngine.Engine.PersistentDataPath = UnityEngine.Engine.StreamingAssetsPath;

            var server = new GameServer(gate, gm);
            server.Start();
            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using var term = System.Runtime.InteropServices.PosixSignalRegistration.Create(
                System.Runtime.InteropServices.PosixSignal.SIGTERM, ctx => { ctx.Cancel = true; stop.Set(); });
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!stop.IsSet)
            {
                stop.Wait(20);
                double now = clock.Elapsed.TotalSeconds;
                server.Tick((float)(now - last));
                last = now;
            }
            server.Stop();
            return 0;
        }
    }
}
