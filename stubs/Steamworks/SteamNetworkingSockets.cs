// Stands in for Facepunch.Steamworks' SteamNetworkingSockets. A relay socket listens on a free loopback port
// that the broker records under the owner's SteamId, so ConnectRelay(SteamId) finds it; a normal socket
// listens on the given loopback port. Connecting where nobody listens gives null.
using System.Net;
using System.Net.Sockets;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamNetworkingSockets
    {
        public static T CreateRelaySocket<T>() where T : SocketManager, new()
        {
            var socket = new T();
            socket.Listen(0);
            socket.Relayed = true;
            LoopbackSteam.Request(new BrokerMessage { Op = "socket", Number = ((IPEndPoint)socket.Listener.LocalEndpoint).Port });
            return socket;
        }

        public static T CreateNormalSocket<T>(NetAddress address) where T : SocketManager, new()
        {
            var socket = new T();
            socket.Listen(address.Port);
            return socket;
        }

        public static T ConnectRelay<T>(SteamId serverId) where T : ConnectionManager, new()
        {
            var reply = LoopbackSteam.Request(new BrokerMessage { Op = "findsocket", To = serverId });
            return reply == null || reply.Number == 0 ? null : Open<T>(reply.Number);
        }

        public static T ConnectNormal<T>(NetAddress address) where T : ConnectionManager, new()
        {
            return Open<T>(address.Port);
        }

        static T Open<T>(int port) where T : ConnectionManager, new()
        {
            var tcp = new TcpClient();
            try
            {
                tcp.Connect(IPAddress.Loopback, port);
            }
            catch (SocketException)
            {
                // Nobody listens there: no connection.
                return null;
            }
            var link = new LoopbackLink(tcp);
            link.Handshake();
            var manager = new T();
            manager.Link = link;
            manager.Connection = new Connection { Id = link.Id };
            manager.ConnectionInfo = new ConnectionInfo { Identity = link.Peer };
            return manager;
        }
    }
}
