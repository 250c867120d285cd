using System;

namespace NetWiCoLib
{
    /// <summary>
    /// One client?.ini file: one scale display. A key missing from the file keeps its default.
    /// </summary>
    public class Ini
    {
        public ClientSection Client = new ClientSection();
        public NetworkSection Network = new NetworkSection();
        public OutputSection Output = new OutputSection();

        /// <summary>
        /// [Client]: the reading interval in milliseconds and the medium the readings come from.
        /// </summary>
        public class ClientSection
        {
            public int Interval = 1000;
            public Medium Medium = Medium.Server;
        }

        /// <summary>
        /// [Network]: the scale's id and name, the NetWiCo server and the multicast group.
        /// </summary>
        public class NetworkSection
        {
            public int NetId = 1;
            public string NetName = "";
            public string ServerIpAddress = "127.0.0.1";
            public int ServerUdpPort = 5000;
            public string MulticastIpAddress = "239.0.0.1";
            public int MulticastUdpPort = 5001;
        }

        /// <summary>
        /// [Output]: the values file shared by several displays, and this display's slot in it.
        /// </summary>
        public class OutputSection
        {
            public string File = "";
            public int ValuesInFileCount = 1;
            public int ValuesInFileIndex = 0;
            public string FullDateTimePattern = "";
        }
    }
}
