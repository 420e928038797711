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
            HttpPort = httpPort;
            Thread accept = new Thread(AcceptLoop) { IsBackground = true };
            accept.Start();
        }

        public void Stop()
        {
            listener.Stop();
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
            }
        }

        /// <summary>An operator line from standard input.</summary>
        public void Operator(string line)
        {
        }
    }

    public class Client
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        public readonly StreamReader Reader;
        public readonly string Session;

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
