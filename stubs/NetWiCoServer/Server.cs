// Stand-in for the NetWiCo server, which reads the scales and keeps their history; the real
// server cannot be had here. It answers at 127.0.0.1 on the UDP port given on its command line
// and takes the scales' readings from standard input, a line each:
//   <netId> <value> [s]    a reading, s when it is stable (stand-still)
//   <netId> err            the scale does not answer
//   <netId> name <text>    the scale's name
// Each reading is recorded with its time (ticks, each later than the one before) and, when a
// multicast group and port follow the UDP port on the command line, its value is sent there as
// text. The protocol: single UTF-8 text datagrams.
//   "GET <netId>"          -> "VAL <netId> <value> <s|m|e> <name>" (s: stable, m: moving,
//                             e: the scale does not answer)
//   "HIST <netId> <ticks>" -> "HIST <netId> <ticks>:<value> ..." the readings recorded after
//                             ticks, oldest first
//   an unknown netId       -> "UNKNOWN <netId>"
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetWiCoServer
{
    public class Server
    {
        private class Scale
        {
            public int Value;
            public bool StandStill;
            public bool Error;
            public string Name = "";
            public List<KeyValuePair<long, int>> History = new List<KeyValuePair<long, int>>();
        }

        private Dictionary<int, Scale> scales = new Dictionary<int, Scale>();
        private UdpClient udp;
        private UdpClient multicast = null;
        private IPEndPoint group = null;
        private long lastTicks = 0;
        private volatile bool stopped = false;

        public static void Main(string[] args)
        {
            if (args.Length != 1 && args.Length != 3)
            {
                Console.WriteLine("Použití: NetWiCoServer.exe <UDP port> [<multicastová adresa> <multicastový port>]");
                return;
            }
            Server server = new Server(Int32.Parse(args[0]), args.Length == 3 ? args[1] : null, args.Length == 3 ? Int32.Parse(args[2]) : 0);
            Console.WriteLine("Zadávejte řádky: <netId> <hodnota> [s] | <netId> err | <netId> name <název>");
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!server.Handle(line))
                    Console.WriteLine("Neznámý řádek: {0}", line);
            server.Stop();
        }

        public Server(int udpPort, string multicastGroup, int multicastPort)
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            if (multicastGroup != null)
            {
                multicast = new UdpClient();
                group = new IPEndPoint(IPAddress.Parse(multicastGroup), multicastPort);
            }
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Takes one input line; false when it is none of the three forms.
        /// </summary>
        public bool Handle(string line)
        {
            string[] parts = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            int netId;
            int value;
            if (parts.Length < 2 || !Int32.TryParse(parts[0], out netId))
                return false;

            lock (scales)
            {
                Scale scale;
                if (!scales.TryGetValue(netId, out scale))
                    scales[netId] = scale = new Scale();

                if (parts[1] == "err")
                    scale.Error = true;
                else if (parts[1] == "name" && parts.Length == 3)
                    scale.Name = parts[2];
                else if (Int32.TryParse(parts[1], out value))
                {
                    scale.Error = false;
                    scale.Value = value;
                    scale.StandStill = parts.Length == 3 && parts[2] == "s";
                    lastTicks = Math.Max(DateTime.Now.Ticks, lastTicks + 1);
                    scale.History.Add(new KeyValuePair<long, int>(lastTicks, value));
                    if (multicast != null)
                    {
                        byte[] data = Encoding.UTF8.GetBytes(value.ToString());
                        multicast.Send(data, data.Length, group);
                    }
                }
                else
                    return false;
            }
            return true;
        }

        public void Stop()
        {
            stopped = true;
            udp.Close();
            if (multicast != null)
                multicast.Close();
        }

        private void Serve()
        {
            while (!stopped)
            {
                try
                {
                    IPEndPoint client = null;
                    string[] request = Encoding.UTF8.GetString(udp.Receive(ref client)).Split(' ');
                    byte[] data;
                    lock (scales)
                        data = Encoding.UTF8.GetBytes(Answer(request));
                    udp.Send(data, data.Length, client);
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private string Answer(string[] request)
        {
            int netId;
            Scale scale;
            if (request.Length < 2 || !Int32.TryParse(request[1], out netId) || !scales.TryGetValue(netId, out scale))
                return String.Format("UNKNOWN {0}", request.Length < 2 ? "" : request[1]);

            if (request[0] == "HIST" && request.Length == 3)
            {
                long from = Int64.Parse(request[2]);
                return String.Format("HIST {0}", netId) + String.Concat(scale.History.Where(h => h.Key > from).Select(h => String.Format(" {0}:{1}", h.Key, h.Value)));
            }
            return String.Format("VAL {0} {1} {2} {3}", netId, scale.Value, scale.Error ? "e" : scale.StandStill ? "s" : "m", scale.Name);
        }
    }
}
