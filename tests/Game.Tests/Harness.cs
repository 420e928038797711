extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs the host's scenes against a server stand-in on loopback, frame by frame, and fails on
    /// any exception that a script callback logged.
    /// </summary>
    public class Harness : IDisposable
    {
        public readonly server::GameServer.Server Server = new server::GameServer.Server();
        readonly Host.Commands commands = new Host.Commands(TextWriter.Null);
        readonly List<Exception> logged = new List<Exception>();
        readonly string prefs = Path.GetTempFileName();

        public Harness()
        {
            File.Delete(prefs);
            Server.Start(0, 0);
            Host.Program.Configure(new[] { "--server", "127.0.0.1:" + Server.TcpPort, "--web", "http://127.0.0.1:" + Server.HttpPort + "/", "--prefs", prefs });
            Debug.onException += logged.Add;
            EngineLoop.LoadSceneNow(GameScenes.SCN_MAIN);
        }

        /// <summary>Runs frames until the screen under path shows text (or no longer shows it), or fails after a time.</summary>
        public string WaitFor(string path, string text, float seconds = 10f, bool shown = true)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            string screen;
            while ((screen = Host.Commands.Show(path)).Contains(text) != shown)
            {
                Assert.True(DateTime.Now < end, (shown ? "never showed \"" : "still shows \"") + text + "\" under " + path + ":\n" + screen);
                Frame();
            }
            return screen;
        }

        public void Frame()
        {
            EngineLoop.Frame(Host.Program.FRAME_SECONDS);
            Thread.Sleep(5);
            Assert.Empty(logged);
        }

        public void Do(string command)
        {
            float wait;
            commands.Run(command, out wait);
            Frame();
        }

        public void Dispose()
        {
            Debug.onException -= logged.Add;
            EngineLoop.Reset();
            Server.Stop();
            File.Delete(prefs);
        }
    }
}
