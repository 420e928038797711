// Stand-in for the game server and the web service of the card game (not rebuilt): a plain
// program on loopback with accounts in memory, just enough for the client's jobs.
// Arguments: --tcp PORT --http PORT --tables N (tables per level, each with two bots).
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int tcpPort = 9933;
            int httpPort = 9980;
            int tables = 2;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--tcp") tcpPort = int.Parse(args[i + 1]);
                else if (args[i] == "--http") httpPort = int.Parse(args[i + 1]);
                else if (args[i] == "--tables") tables = int.Parse(args[i + 1]);
                else throw new ArgumentException("unknown setting " + args[i]);
            }
            Server server = new Server(tables);
            server.Start(tcpPort, httpPort);
            Console.Error.WriteLine("game server on 127.0.0.1:" + server.TcpPort + ", web service on http://127.0.0.1:" + server.HttpPort + "/");
            string line;
            while ((line = Console.In.ReadLine()) != null) server.Operator(line);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
