// Stands in for Facepunch.Steamworks' SocketManager: the listening side of the game phase. Accepted connections
// enter Connected, and their messages reach OnMessage, when Receive runs (main thread).
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Steamworks.Data;

namespace Steamworks
{
    public class SocketManager
    {
        public List<Connection> Connected = new List<Connection>();

        internal TcpListener Listener;
        internal bool Relayed;
        readonly ConcurrentQueue<LoopbackLink> accepted = new ConcurrentQueue<LoopbackLink>();

        internal void Listen(int port)
        {
            // Binds a TCP listener on the loopback address, so only processes on this machine can
            // connect; Facepunch.Steamworks' SocketManager runs over Steam's networking sockets
            // instead.
            Listener = new TcpListener(IPAddress.Loopback, port);
            Listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "steam-standin-socket" }.Start();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var link = new LoopbackLink(Listener.AcceptTcpClient());
                    link.Handshake();
                    accepted.Enqueue(link);
                }
            }
            catch (SocketException)
            {
            }
        }

        public virtual void OnConnected(Connection connection, ConnectionInfo info)
        {
            Connected.Add(connection);
        }

        public virtual void OnDisconnected(Connection connection, ConnectionInfo info)
        {
            Connected.Remove(connection);
            connection.Close();
        }

        public virtual void OnMessage(Connection connection, ConnectionInfo info, byte[] data)
        {
        }

        public void Receive()
        {
            while (accepted.TryDequeue(out var link))
            {
                OnConnected(new Connection { Id = link.Id }, new ConnectionInfo { Identity = link.Peer });
            }
            foreach (var connection in Connected.ToList())
            {
                if (!LoopbackLink.All.TryGetValue(connection.Id, out var link))
                {
                    continue;
                }
                var info = new ConnectionInfo { Identity = link.Peer };
                while (link.Messages.TryDequeue(out var data))
                {
                    OnMessage(connection, info, data);
                }
                if (link.Closed)
                {
                    OnDisconnected(connection, info);
                }
            }
        }

        public bool Close()
        {
            Listener.Stop();
            if (Relayed)
            {
                LoopbackSteam.Post(new BrokerMessage { Op = "socket", Number = 0 });
            }
            foreach (var connection in Connected.ToList())
            {
                connection.Close();
            }
            Connected.Clear();
            return true;
        }
    }
}
