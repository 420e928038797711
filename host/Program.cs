// The start: does the engine's part for the game's scripts. It builds each scene in code, runs
// the frames in real time and passes typed commands to the UI between frames.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Entry point: sets the game's static settings from the command line, loads the first scene,
    /// then alternates engine frames with typed commands. A background thread reads standard input
    /// into a blocking queue, so the frame loop never waits on the console. After each frame the
    /// loop runs queued commands until one asks to wait, the queue is momentarily empty, or input
    /// ends. Quit or end of input exits with 0.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each loop step advances the engine by this much and then sleeps as long, which gives
        /// about 30 frames a second, fewer when a frame itself takes time.
        /// </summary>
        public const float FRAME_SECONDS = 1f / 30f;

        /// <summary>The scene to start with: --scene N (0 the game, 2 the Facebook Pay example).</summary>
        public static int startScene = GameScenes.SCN_MAIN;

        /// <summary>Settings: --server HOST:PORT, --web URL, --prefs FILE, --fbtoken TOKEN, --scene N.</summary>
        public static void Configure(string[] args)
        {
            // Invariant culture for new threads and for this one, so the game's scripts format and
            // parse numbers the same way on any machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // These defaults apply when a setting is not given.
            string server = "localhost:9933";
            string web = "http://localhost:9980/";
            string prefs = "playerprefs.json";
            string fbtoken = "fb-token-guest";
            // Settings come in name/value pairs. A trailing name with no value is not read, and an
            // unknown name stops start-up with an exception.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--web": web = args[i + 1]; break;
                    case "--prefs": prefs = args[i + 1]; break;
                    case "--fbtoken": fbtoken = args[i + 1]; break;
                    case "--scene": startScene = int.Parse(args[i + 1]); break;
                    default: throw new ArgumentException("unknown setting " + args[i]);
                }
            }
            // The port is whatever follows the last colon, so the host part may itself contain
            // colons.
            int colon = server.LastIndexOf(':');
            TCPConnection.serverHost = server.Substring(0, colon);
            TCPConnection.serverPort = int.Parse(server.Substring(colon + 1));
            // A trailing slash is added if missing, so service paths can be appended directly.
            ServiceManager.PROD_ROOT_SERVICE_URL = web.EndsWith("/") ? web : web + "/";
            PlayerPrefs.FilePath = prefs;
            Facebook.Unity.FB.accessToken = fbtoken;
            // Scene loads go through Scenes.Build, which creates each scene's objects in code.
            EngineLoop.sceneBuilder = Scenes.Build;
        }

        public static int Main(string[] args)
        {
            Configure(args);
            BlockingCollection<string> input = new BlockingCollection<string>();
            // Reads lines until end of input, then marks the queue complete so the main loop can
            // tell "nothing yet" from "no more".
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) input.Add(line);
                input.CompleteAdding();
            });
            // A background thread, so a pending console read does not keep the process alive after
            // Main returns.
            reader.IsBackground = true;
            reader.Start();

            Commands commands = new Commands(Console.Out);
            // The first scene is built before the first frame runs.
            EngineLoop.LoadSceneNow(startScene);
            // MinValue lets the first queued commands run right after the first frame.
            DateTime resumeAt = DateTime.MinValue;
            while (true)
            {
                EngineLoop.Frame(FRAME_SECONDS);
                Thread.Sleep(TimeSpan.FromSeconds(FRAME_SECONDS));
                // Commands run back to back until one sets a wait. With "wait 2" followed by
                // "click X", the click is held for two seconds, about 60 frames.
                while (DateTime.Now >= resumeAt)
                {
                    string line;
                    if (!input.TryTake(out line))
                    {
                        // End of input with nothing left exits. Otherwise the loop goes on to the
                        // next frame and tries again.
                        if (input.IsCompleted) return 0;
                        break;
                    }
                    float wait;
                    if (!commands.Run(line, out wait)) return 0;
                    // A wait of 0 leaves resumeAt at or before now, so the next command runs in
                    // the same gap between frames.
                    resumeAt = DateTime.Now.AddSeconds(wait);
                }
            }
        }
    }
}
