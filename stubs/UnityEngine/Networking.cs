// Stand-in for the Unity transport layer, over UDP between processes on this machine. A host binds
// the own address (PLAYER_IP) and the port. The first byte of each datagram says
// what it is: a connect request, its acceptance, data or a disconnect.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public enum QosType { Unreliable, UnreliableFragmented, UnreliableSequenced, Reliable }

    public enum NetworkError { Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong, WrongOperation }

    public enum NetworkEventType { DataEvent, ConnectEvent, DisconnectEvent, Nothing }

    public class ConnectionConfig
    {
        byte channels;

        /// <summary>
        /// The QoS type is ignored and every channel sends plain UDP, with no resend or ordering,
        /// unlike Unity's Reliable and Sequenced channels.
        /// </summary>
        public byte AddChannel(QosType value) { return channels++; }
    }

    public class HostTopology
    {
        internal int maxConnections;

        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) { maxConnections = maxDefaultConnections; }
    }

    public static class NetworkTransport
    {
        const byte ConnectRequest = 1, Accept = 2, Data = 3, Disconnected = 4;

        class Host
        {
            internal UdpClient udp;
            internal int maxConnections;
            // connection id = index + 1; null once disconnected
            internal List<IPEndPoint> peers = new List<IPEndPoint>();
            internal Queue<(NetworkEventType type, int connectionId, byte[] data)> events = new Queue<(NetworkEventType, int, byte[])>();
        }

        static List<Host> hosts = new List<Host>();

        /// <summary>
        /// Does nothing in this stub; Unity needs Init before any other NetworkTransport call.
        /// </summary>
        public static void Init() { }

        public static void Shutdown()
        {
            foreach (Host host in hosts)
                host?.udp.Close();
            hosts.Clear();
        }

        public static int AddHost(HostTopology topology, int port)
        {
            try
            {
                UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Parse(Network.player.ipAddress), port));
                hosts.Add(new Host { udp = udp, maxConnections = topology.maxConnections });
                return hosts.Count - 1;
            }
            catch (SocketException e)
            {
                Debug.LogError("AddHost failed: " + e.Message);
                return -1;
            }
        }

        public static bool RemoveHost(int hostId)
        {
            Host host = Find(hostId);
            if (host == null)
                return false;
            host.udp.Close();
            hosts[hostId] = null;
            return true;
        }

        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
        {
            Host host = Find(hostId);
            if (host == null)
            {
                error = (byte)NetworkError.WrongHost;
                return 0;
            }
            IPEndPoint peer = new IPEndPoint(IPAddress.Parse(address), port);
            host.peers.Add(peer);
            error = Post(host, peer, ConnectRequest, null, 0);
            return host.peers.Count;
        }

        public static bool Disconnect(int hostId, int connectionId, out byte error)
        {
            IPEndPoint peer = Peer(hostId, connectionId, out error);
            if (peer == null)
                return false;
            hosts[hostId].peers[connectionId - 1] = null;
            error = Post(hosts[hostId], peer, Disconnected, null, 0);
            return error == 0;
        }

        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            IPEndPoint peer = Peer(hostId, connectionId, out error);
            if (peer != null)
                error = Post(hosts[hostId], peer, Data, buffer, size);
            return error == 0;
        }

        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            hostId = connectionId = channelId = receivedSize = 0;
            error = (byte)NetworkError.Ok;
            for (int i = 0; i < hosts.Count; i++)
            {
                if (hosts[i] == null)
                    continue;
                Poll(hosts[i]);
                if (hosts[i].events.Count == 0)
                    continue;
                var next = hosts[i].events.Dequeue();
                hostId = i;
                connectionId = next.connectionId;
                if (next.data != null)
                {
                    // A message longer than the buffer is cut to fit with error Ok here; Unity
                    // reports MessageToLong instead.
                    receivedSize = System.Math.Min(next.data.Length, bufferSize);
                    System.Array.Copy(next.data, buffer, receivedSize);
                }
                return next.type;
            }
            return NetworkEventType.Nothing;
        }

        static Host Find(int hostId) { return hostId >= 0 && hostId < hosts.Count ? hosts[hostId] : null; }

        static IPEndPoint Peer(int hostId, int connectionId, out byte error)
        {
            Host host = Find(hostId);
            IPEndPoint peer = host != null && connectionId > 0 && connectionId <= host.peers.Count ? host.peers[connectionId - 1] : null;
            error = (byte)(host == null ? NetworkError.WrongHost : peer == null ? NetworkError.WrongConnection : NetworkError.Ok);
            return peer;
        }

        static byte Post(Host host, IPEndPoint peer, byte kind, byte[] buffer, int size)
        {
            byte[] datagram = new byte[size + 1];
            datagram[0] = kind;
            if (buffer != null)
                System.Array.Copy(buffer, 0, datagram, 1, size);
            try
            {
                host.udp.Send(datagram, datagram.Length, peer);
                return (byte)NetworkError.Ok;
            }
            catch (SocketException)
            {
                return (byte)NetworkError.Timeout;
            }
        }

        /// <summary>Turns the datagrams that wait on the socket into events.</summary>
        static void Poll(Host host)
        {
            while (host.udp.Available > 0)
            {
                IPEndPoint from = null;
                byte[] datagram;
                try
                {
                    datagram = host.udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                int id = host.peers.IndexOf(from) + 1;
                if (datagram[0] == ConnectRequest && id == 0 && host.peers.FindAll(p => p != null).Count < host.maxConnections)
                {
                    host.peers.Add(from);
                    id = host.peers.Count;
                    host.events.Enqueue((NetworkEventType.ConnectEvent, id, null));
                }
                if (datagram[0] == ConnectRequest && id > 0)
                    Post(host, from, Accept, null, 0);
                else if (datagram[0] == Accept && id > 0)
                    host.events.Enqueue((NetworkEventType.ConnectEvent, id, null));
                else if (datagram[0] == Data && id > 0)
                    host.events.Enqueue((NetworkEventType.DataEvent, id, datagram[1..]));
                else if (datagram[0] == Disconnected && id > 0)
                {
                    host.peers[id - 1] = null;
                    host.events.Enqueue((NetworkEventType.DisconnectEvent, id, null));
                }
            }
        }
    }
}
