using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace NetWiCoLib
{
    /// <summary>
    /// Asks the NetWiCo server over UDP for a scale's reading or its recorded history, one UTF-8
    /// text datagram each way: "GET netId" and "HIST netId ticks", as the protocol at the top of
    /// the stand-in server (stubs/NetWiCoServer/Server.cs) describes.
    /// </summary>
    public class NetWiCoUDPClient
    {
        private const int ANSWER_TIMEOUT_MS = 300;

        public string ServerIpAddressString = "127.0.0.1";
        public int ServerUdpPort;
        public int SecondsBeforeExpiration;
        public int UdpNumberOfRetriesBeforeErr;

        private Dictionary<int, WeightData> lastAnswers = new Dictionary<int, WeightData>();

        /// <summary>
        /// One answer of the server for one scale.
        /// </summary>
        public class WeightData
        {
            public int DisplayValue;
            public bool IsStandStill;
            public bool IsComErr;
            public string NetName;
            internal DateTime ReceivedTime;
        }

        /// <summary>
        /// Asks the server for the scale's reading. When the server does not answer, the last
        /// answer for the scale serves while it is younger than SecondsBeforeExpiration seconds.
        /// </summary>
        public bool TryGetValue(int netId, out WeightData weightData)
        {
            string[] answer = Ask(String.Format("GET {0}", netId), 5);
            if (answer != null && answer[0] == "VAL")
            {
                weightData = new WeightData();
                weightData.DisplayValue = Int32.Parse(answer[2]);
                weightData.IsStandStill = answer[3] == "s";
                weightData.IsComErr = answer[3] == "e";
                weightData.NetName = answer.Length > 4 ? answer[4] : "";
                weightData.ReceivedTime = DateTime.Now;
                lastAnswers[netId] = weightData;
                return true;
            }
            if (answer == null && lastAnswers.TryGetValue(netId, out weightData)
                && (DateTime.Now - weightData.ReceivedTime).TotalSeconds < SecondsBeforeExpiration)
                return true;

            weightData = null;
            return false;
        }

        /// <summary>
        /// Asks the server for the scale's readings recorded after from, oldest first, with their
        /// times; false when the server does not answer or does not know the scale.
        /// </summary>
        public bool TryGetHistoryFrom(int netId, out int[] values, out DateTime[] times, DateTime from)
        {
            string[] answer = Ask(String.Format("HIST {0} {1}", netId, from.Ticks), Int32.MaxValue);
            values = null;
            times = null;
            if (answer == null || answer[0] != "HIST")
                return false;

            values = new int[answer.Length - 2];
            times = new DateTime[answer.Length - 2];
            for (int i = 2; i < answer.Length; i++)
            {
                string[] pair = answer[i].Split(':');
                times[i - 2] = new DateTime(Int64.Parse(pair[0]), DateTimeKind.Local);
                values[i - 2] = Int32.Parse(pair[1]);
            }
            return true;
        }

        /// <summary>
        /// Sends the request, then again up to UdpNumberOfRetriesBeforeErr times while no answer
        /// comes; returns the answer split at spaces into at most parts pieces, or null.
        /// </summary>
        private string[] Ask(string request, int parts)
        {
            byte[] data = Encoding.UTF8.GetBytes(request);
            for (int i = 0; i <= UdpNumberOfRetriesBeforeErr; i++)
            {
                try
                {
                    using (UdpClient udp = new UdpClient(ServerIpAddressString, ServerUdpPort))
                    {
                        udp.Client.ReceiveTimeout = ANSWER_TIMEOUT_MS;
                        udp.Send(data, data.Length);
                        IPEndPoint sender = null;
                        string answer = Encoding.UTF8.GetString(udp.Receive(ref sender));
                        return answer.Split(new char[] { ' ' }, parts, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                catch (SocketException)
                {
                }
            }
            return null;
        }
    }
}
