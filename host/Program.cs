// The start: plays the part of the Unity player. It registers the scenes and prefabs, loads the
// first scene, runs frames at a fixed step and reads commands from standard input or a file.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace Host
{
    public static class Program
    {
        const string Usage = "usage: dotnet run --project host -- [--data DIR] [--offline] [--seed N] [--version-url FILE] [--ntp-server HOST:PORT] [--sntp-port N] [--sntp-offset SECONDS] [--social cancel|fail] [--cloud DIR] [--no-ads] [COMMAND-FILE]";

        public static int Main(string[] args)
        {
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": Environment.SetEnvironmentVariable("GAME_DATA_DIR", args[++i]); break;
                    case "--offline": Environment.SetEnvironmentVariable("GAME_OFFLINE", "1"); break;
                    case "--seed": Environment.SetEnvironmentVariable("GAME_SEED", args[++i]); break;
                    case "--version-url": Environment.SetEnvironmentVariable("GAME_VERSION_URL", args[++i]); break;
                    case "--ntp-server": Environment.SetEnvironmentVariable("GAME_NTP_SERVER", args[++i]); break;
                    case "--sntp-port": Environment.SetEnvironmentVariable("GAME_SNTP_PORT", args[++i]); break;
                    case "--sntp-offset": Environment.SetEnvironmentVariable("GAME_SNTP_OFFSET", args[++i]); break;
                    case "--social": Environment.SetEnvironmentVariable("GAME_SOCIAL", args[++i]); break;
                    case "--cloud": Environment.SetEnvironmentVariable("GAME_CLOUD_DIR", args[++i]); break;
                    case "--no-ads": Environment.SetEnvironmentVariable("GAME_NO_ADS", "1"); break;
                    case "--help": Console.WriteLine(Usage); return 0;
                    default:
                        if (args[i].StartsWith("--")) { Console.Error.WriteLine(Usage); return 2; }
                        file = args[i];
                        break;
                }
            }
            StartTimeServer();
            Start();
            TextReader input = file != null ? new StreamReader(file) : Console.In;
            Shell shell = new Shell(Console.Out);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                if (file != null || Console.IsInputRedirected) Console.WriteLine("> " + line);
                if (!shell.Execute(line)) break;
            }
            return 0;
        }

        /// <summary>A fresh player with the game's scenes and prefabs, in its first scene after one frame.</summary>
        public static void Start()
        {
            Player.Reset();
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
            Scenes.Register();
            Player.LoadScene(Scenes.First);
            Player.Frame();
        }

        /// <summary>
        /// With a port set, the SNTP responder stand-in answers on the loopback address (port 0: a
        /// free one), its clock moved by the offset, and the game's time server setting points at it.
        /// </summary>
        static void StartTimeServer()
        {
            string port = Environment.GetEnvironmentVariable("GAME_SNTP_PORT");
            if (string.IsNullOrEmpty(port)) return;
            string offset = Environment.GetEnvironmentVariable("GAME_SNTP_OFFSET");
            Sntp.SntpResponder sntp = new Sntp.SntpResponder(int.Parse(port), TimeSpan.FromSeconds(string.IsNullOrEmpty(offset) ? 0 : double.Parse(offset, System.Globalization.CultureInfo.InvariantCulture)));
            Environment.SetEnvironmentVariable("GAME_NTP_SERVER", sntp.Address);
        }
    }
}
