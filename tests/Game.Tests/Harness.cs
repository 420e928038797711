extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
        public readonly server::GameServer.Server Server;
        readonly Host.Commands commands = new Host.Commands(TextWriter.Null);
        readonly List<Exception> logged = new List<Exception>();
        readonly string prefs = Path.GetTempFileName();

        public Harness(int tablesPerLevel = 2)
        {
            // A fresh process: no handler of an earlier test's objects stays on the game's static events.
            foreach (Type type in typeof(GameMonoBehaviour).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            Server = new server::GameServer.Server(tablesPerLevel);
            File.Delete(prefs);
            Server.Start(0, 0);
            Debug.onException += logged.Add;
            Start();
        }

        /// <summary>Starts the host as its command would, on the same PlayerPrefs file.</summary>
        public void Start()
        {
            Host.Program.Configure(new[] { "--server", "127.0.0.1:" + Server.TcpPort, "--web", "http://127.0.0.1:" + Server.HttpPort + "/", "--prefs", prefs });
            EngineLoop.LoadSceneNow(GameScenes.SCN_MAIN);
        }

        /// <summary>Quits the host and starts it again.</summary>
        public void Restart()
        {
            EngineLoop.Reset();
            Start();
        }

        /// <summary>Logs in through the form, with an account the service holds, and waits for the lobby.</summary>
        public string Login(string user, string password = "secret")
        {
            if (Server.Accounts.ByName(user) == null) Server.Accounts.Add(user, user + "@example.com", password);
            WaitFor("Main", "Connecting", shown: false);
            Do("type Main/LoginForm/usernameInput " + user);
            Do("type Main/LoginForm/passwordInput " + password);
            Do("click Main/LoginForm/loginBtn");
            return WaitFor("Lobby/Header", "usernameTxt \"" + user + "\"");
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
            // One frame more, so that what just appeared has started, as a user would see it.
            Frame();
            return Host.Commands.Show(path);
        }

        /// <summary>The path of the table in front (the last one shown).</summary>
        public static string TABLE
        {
            get
            {
                int last = Host.Commands.Find("Tables/tablesPanel").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) - 1;
                return "Tables/tablesPanel/tablePref" + (last > 0 ? "#" + last : string.Empty);
            }
        }

        /// <summary>Opens the row-th table of the battle list as a watcher.</summary>
        public string Watch(int row)
        {
            WaitFor("Lobby/Battles", "Loading", shown: false);
            WaitFor("Lobby/Battles/gridPanel", "gameRowPref");
            Do("click Lobby/Battles/gridPanel/gameRowPref" + (row > 0 ? "#" + row : string.Empty));
            return WaitFor("Tables", "JoinContainer");
        }

        /// <summary>Takes the free top seat with a buy-in of that many antes.</summary>
        public void Sit(int antes)
        {
            Do("click " + TABLE + "/JoinContainer/JoinTop");
            Do("slide " + TABLE + "/loadChipsContainer/handsSlider " + antes);
            Do("click " + TABLE + "/loadChipsContainer/okBtn");
            WaitFor(TABLE + "/playersContainer/playerTop", "playerNameTxt");
        }

        /// <summary>The path of the card with that id among the children of the object at path.</summary>
        public static string CardPath(string path, string cardId)
        {
            List<Transform> cards = new List<Transform>();
            foreach (Transform t in Host.Commands.Find(path).transform) cards.Add(t);
            Transform card = cards.First(t => t.GetComponent<Card>() != null && t.gameObject.activeSelf && t.GetComponent<Card>().cardId == cardId);
            int index = cards.Where(t => t.gameObject.name == card.gameObject.name).ToList().IndexOf(card);
            return path + "/" + card.gameObject.name + (index > 0 ? "#" + index : string.Empty);
        }

        /// <summary>Selects those cards of the playing hand.</summary>
        public void Select(params string[] cardIds)
        {
            foreach (string id in cardIds) Do("click " + CardPath(TABLE + "/myHand", id));
        }

        /// <summary>Runs frames for that many seconds.</summary>
        public void Run(double seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end;) Frame();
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
