// Stands in for Facepunch.Steamworks' ConnectionManager: the connecting side of the game phase. Its
// OnConnected, OnMessage and OnDisconnected run when Receive runs (main thread).
using Steamworks.Data;

namespace Steamworks
{
    public class ConnectionManager
    {
        public Connection Connection;
        public ConnectionInfo ConnectionInfo;
        public bool Connected;
        internal LoopbackLink Link;
        bool reported;

        public virtual void OnConnected(ConnectionInfo info)
        {
            Connected = true;
        }

        public virtual void OnDisconnected(ConnectionInfo info)
        {
            Connected = false;
        }

        /// <summary>
        /// Takes the message as a byte array, whereas Facepunch's OnMessage receives a pointer,
        /// size, message number, receive time and channel.
        /// </summary>
        public virtual void OnMessage(byte[] data)
        {
        }

        public void Receive()
        {
            if (Link == null)
            {
                return;
            }
            if (!reported)
            {
                reported = true;
                OnConnected(ConnectionInfo);
            }
            while (Link.Messages.TryDequeue(out var data))
            {
                OnMessage(data);
            }
            if (Link.Closed && Connected)
            {
                OnDisconnected(ConnectionInfo);
            }
        }

        public void Close()
        {
            Link?.Close();
            Connected = false;
        }
    }
}
