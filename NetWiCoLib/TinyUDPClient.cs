using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetWiCoLib
{
    /// <summary>
    /// Listens to a UDP multicast group on a background thread; each datagram's text becomes
    /// Message and raises AfterReceive on that thread.
    /// </summary>
    public class TinyUDPClient
    {
        public int ClientPort;
        /// <summary>
        /// The address of the multicast group to join.
        /// </summary>
        public string JoinMulticast = "";
        public string Message = "";

        public event EventHandler AfterReceive;

        private UdpClient udp = null;

        /// <summary>
        /// Binds ClientPort, shared with other listeners, joins the group and starts receiving;
        /// throws when the port cannot be bound or the group joined.
        /// </summary>
        public void Start()
        {
            UdpClient client = new UdpClient();
            try
            {
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                client.Client.Bind(new IPEndPoint(IPAddress.Any, ClientPort));
                client.JoinMulticastGroup(IPAddress.Parse(JoinMulticast));
            }
            catch
            {
                client.Close();
                throw;
            }
            udp = client;
            Thread thread = new Thread(() => Receive(client));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Leaves the group and frees the port, which ends the receiving thread.
        /// </summary>
        public void Stop()
        {
            if (udp == null)
                return;
            try
            {
                udp.DropMulticastGroup(IPAddress.Parse(JoinMulticast));
            }
            finally
            {
                udp.Close();
                udp = null;
            }
        }

        private void Receive(UdpClient client)
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = null;
                    Message = Encoding.UTF8.GetString(client.Receive(ref sender));
                    AfterReceive?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
