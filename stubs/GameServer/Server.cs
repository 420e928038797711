// Stand-in for the game server (not rebuilt): the TCP side. One line per message, "key=value"
// parts joined by ';', as the client's SendCommand writes and ResponseCommand reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        TcpListener listener;
        public Web Web;
        public readonly Accounts Accounts = new Accounts();
        public readonly Dealer Dealer;

        public Server(int tablesPerLevel = 2)
        {
            Dealer = new Dealer(SendBalance, tablesPerLevel);
        }
        readonly List<Client> clients = new List<Client>();
        int nextSession;
        public int TcpPort { get; private set; }
        public int HttpPort { get; private set; }

        /// <summary>Listens on loopback; a port of 0 takes a free one.</summary>
        public void Start(int tcpPort, int httpPort)
        {
            listener = new TcpListener(IPAddress.Loopback, tcpPort);
            listener.Start();
            TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            if (httpPort == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            HttpPort = httpPort;
            Web = new Web(Accounts);
            Web.Start(httpPort);
            Thread accept = new Thread(AcceptLoop) { IsBackground = true };
            accept.Start();
        }

        /// <summary>Stops the game server; the web service too unless only the TCP side should go.</summary>
        public void Stop(bool tcpOnly = false)
        {
            listener.Stop();
            if (!tcpOnly) Web.Stop();
            lock (clients)
            {
                foreach (Client c in clients) c.Close();
                clients.Clear();
            }
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    Client client = new Client(tcp, "s" + Interlocked.Increment(ref nextSession));
                    lock (clients) clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Serve(Client client)
        {
            try
            {
                string line;
                while ((line = client.Reader.ReadLine()) != null)
                {
                    Console.Error.WriteLine("[" + client.Session + "] " + line);
                    Handle(client, Parse(line));
                }
            }
            catch (IOException)
            {
            }
            Dealer.LeaveAll(client);
            lock (clients) clients.Remove(client);
        }

        public static Dictionary<string, string> Parse(string line)
        {
            Dictionary<string, string> parts = new Dictionary<string, string>();
            foreach (string part in line.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) parts[part.Substring(0, eq)] = part.Substring(eq + 1);
            }
            return parts;
        }

        void Handle(Client client, Dictionary<string, string> cmd)
        {
            int command;
            int.TryParse(cmd.ContainsKey("cmd") ? cmd["cmd"] : "", out command);
            switch (command)
            {
                case ConstantUtils.CMD_CONNECT:
                case ConstantUtils.CMD_SET_CLIENT_TYPE:
                    client.Send("cmd=" + command + ";rst=" + ConstantUtils.CMDRST_OK + ";csid=" + client.Session);
                    break;
                case 3:
                    break;
                case ConstantUtils.CMD_LOGIN:
                    Account account = Accounts.ByToken(Get(cmd, "ostoken"));
                    if (account == null)
                    {
                        client.Send("cmd=" + command + ";rst=" + ConstantUtils.CMDRST_LOGIN_ACCOUNT_NONEXIST_OR_INVALID_POSSWORD + ";csid=" + client.Session);
                        break;
                    }
                    client.Account = account;
                    Accounts.CreditDailyBonus(account);
                    client.Send("cmd=" + command + ";rst=" + ConstantUtils.CMDRST_OK + ";csid=" + client.Session + ";" + Accounts.AccountPart(account, true));
                    break;
                case CMD_LOGOUT:
                    Dealer.LeaveAll(client);
                    client.Account = null;
                    break;
                case ConstantUtils.CMD_TABLE_LIST_CASINO:
                case Dealer.CMD_TOURNY_LIST:
                    Dealer.List(client, command);
                    break;
                case ConstantUtils.CMD_JOIN_TABLE:
                    Dealer.Watch(client, Number(cmd, "tid"));
                    break;
                case Dealer.CMD_QUICKPLAY:
                    Dealer.QuickPlay(client, Get(cmd, "qlvl"));
                    break;
                case (int)ServerCommands.RESP_CG_GAME:
                    Dealer.Move(client, Number(cmd, "tid"), Number(cmd, "mid"), Number(cmd, "mpos"), Amount(cmd), Get(cmd, "mdtl"));
                    break;
                case Dealer.CMD_MORE_CHIPS:
                    Dealer.MoreChips(client, Number(cmd, "tid"), Amount(cmd));
                    break;
                case Dealer.CMD_CHAT:
                    Dealer.Chat(client, Number(cmd, "tid"), Get(cmd, "msg"));
                    break;
                case ConstantUtils.CMD_GET_CASINO_MEGAJACKPOT:
                    client.Send("cmd=" + command + ";rst=" + ConstantUtils.CMDRST_OK + ";csid=" + client.Session + ";mjp=0|" + Math.Round(Dealer.Jackpot, 2));
                    break;
                case (int)ServerCommands.GS_REQ_BALANCE:
                    if (client.Account != null) SendBalance(client);
                    break;
            }
        }

        public const int CMD_LOGOUT = 15;

        static int Number(Dictionary<string, string> cmd, string key)
        {
            int n;
            return int.TryParse(Get(cmd, key), out n) ? n : -1;
        }

        static double Amount(Dictionary<string, string> cmd)
        {
            double d;
            return double.TryParse(Get(cmd, "mamt"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        static string Get(Dictionary<string, string> cmd, string key)
        {
            string v;
            return cmd.TryGetValue(key, out v) ? v : string.Empty;
        }

        void SendBalance(Client client)
        {
            client.Send("cmd=" + (int)ServerCommands.GS_REQ_BALANCE + ";rst=" + ConstantUtils.CMDRST_OK + ";csid=" + client.Session + ";" + Accounts.AccountPart(client.Account, false));
        }

        /// <summary>
        /// An operator line from standard input: "broadcast TEXT" sends an admin message to every
        /// client, "jackpot NAME AMOUNT" announces a megajackpot winner.
        /// </summary>
        public void Operator(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string message = null;
            if (words[0] == "broadcast" && words.Length > 1)
                message = "cmd=" + ConstantUtils.CMD_ADMIN_MESSAGE + ";rst=" + ConstantUtils.CMDRST_OK + ";msg=type=broadcast,id=0,player=admin,message=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(words[1]));
            else if (words[0] == "jackpot" && words.Length > 1 && words[1].LastIndexOf(' ') > 0)
            {
                string name = words[1].Substring(0, words[1].LastIndexOf(' '));
                double amount = double.Parse(words[1].Substring(name.Length + 1), System.Globalization.CultureInfo.InvariantCulture);
                message = "cmd=" + ConstantUtils.CMD_NOTIFY_MEGAJACKPOT_WINNER + ";rst=" + ConstantUtils.CMDRST_OK + ";mjw=0|World|" + name + "|" + amount + "|0";
            }
            if (message == null)
            {
                Console.Error.WriteLine("operator: broadcast TEXT | jackpot NAME AMOUNT");
                return;
            }
            lock (clients)
                foreach (Client c in clients) c.Send(message);
        }
    }

    public class Client
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        public readonly StreamReader Reader;
        public readonly string Session;
        public Account Account;

        public Client(TcpClient tcp, string session)
        {
            this.tcp = tcp;
            Session = session;
            Reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
        }

        public void Send(string line)
        {
            lock (writer)
            {
                try
                {
                    writer.WriteLine(line);
                }
                catch (IOException)
                {
                }
            }
        }

        public void Close() { tcp.Close(); }
    }
}
