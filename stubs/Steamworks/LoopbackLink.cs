// Part of the Steamworks stand-in (no Facepunch counterpart): one game-phase connection, a TCP stream on
// 127.0.0.1 carrying length-prefixed messages of any size, reliable and in order. A reader thread queues what
// arrives; SocketManager.Receive / ConnectionManager.Receive hand it on on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Steamworks
{
    internal class LoopbackLink
    {
        static uint nextId;
        internal static readonly ConcurrentDictionary<uint, LoopbackLink> All = new ConcurrentDictionary<uint, LoopbackLink>();

        public readonly uint Id;
        public SteamId Peer;
        public volatile bool Closed;
        public readonly ConcurrentQueue<byte[]> Messages = new ConcurrentQueue<byte[]>();
        readonly TcpClient tcp;
        readonly BinaryWriter writer;
        readonly BinaryReader reader;

        public LoopbackLink(TcpClient tcp)
        {
            this.tcp = tcp;
            tcp.NoDelay = true;
            var stream = tcp.GetStream();
            writer = new BinaryWriter(stream);
            reader = new BinaryReader(stream);
            Id = Interlocked.Increment(ref nextId);
            All[Id] = this;
        }

        // Both ends first send their own SteamId, then messages.
        public void Handshake()
        {
            lock (writer)
            {
                writer.Write(SteamClient.SteamId.Value);
                writer.Flush();
            }
            Peer = reader.ReadUInt64();
            new Thread(ReadLoop) { IsBackground = true, Name = "steam-standin-link" }.Start();
        }

        void ReadLoop()
        {
            try
            {
                while (true)
                {
                    var length = reader.ReadInt32();
                    Messages.Enqueue(reader.ReadBytes(length));
                }
            }
            catch (Exception)
            {
                Closed = true;
            }
        }

        public bool Send(byte[] data)
        {
            if (Closed)
            {
                return false;
            }
            try
            {
                lock (writer)
                {
                    writer.Write(data.Length);
                    writer.Write(data);
                    writer.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                Closed = true;
                return false;
            }
        }

        public void Close()
        {
            Closed = true;
            tcp.Close();
            All.TryRemove(Id, out _);
        }
    }
}
