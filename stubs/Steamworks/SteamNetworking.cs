// Stands in for Facepunch.Steamworks' SteamNetworking (the old P2P calls): packets go through the local broker,
// reliable and in order; the first packet of a peer whose session is not accepted raises OnP2PSessionRequest
// and waits until the session is accepted. Sending to a peer accepts that peer's session.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public enum P2PSend
    {
        Unreliable = 0,
        UnreliableNoDelay = 1,
        Reliable = 2,
        ReliableWithBuffering = 3
    }

    public struct P2Packet
    {
        public SteamId SteamId;
        public byte[] Data;
    }

    public static class SteamNetworking
    {
        public static event Action<SteamId> OnP2PSessionRequest;

        static readonly HashSet<ulong> accepted = new HashSet<ulong>();
        static readonly Dictionary<ulong, List<(int channel, byte[] data)>> pending = new Dictionary<ulong, List<(int, byte[])>>();
        static readonly Dictionary<int, Queue<P2Packet>> readable = new Dictionary<int, Queue<P2Packet>>();

        public static bool AcceptP2PSessionWithUser(SteamId user)
        {
            accepted.Add(user.Value);
            if (pending.TryGetValue(user.Value, out var list))
            {
                pending.Remove(user.Value);
                foreach (var (channel, data) in list)
                {
                    Queue(user, channel, data);
                }
            }
            return true;
        }

        public static bool CloseP2PSessionWithUser(SteamId user)
        {
            accepted.Remove(user.Value);
            return true;
        }

        /// <summary>
        /// The sendType argument is ignored here: every packet goes through the broker whole, with
        /// no size cap, whereas Steam may drop or reorder Unreliable sends and limits how large a
        /// packet may be.
        /// </summary>
        public static bool SendP2PPacket(SteamId steamid, byte[] data, int length = -1, int nChannel = 0, P2PSend sendType = P2PSend.Reliable)
        {
            if (length >= 0 && length < data.Length)
            {
                data = data[..length];
            }
            AcceptP2PSessionWithUser(steamid);
            LoopbackSteam.Post(new BrokerMessage { Op = "p2p", To = steamid, Number = nChannel, Data = data });
            return true;
        }

        public static bool IsP2PPacketAvailable(int channel = 0)
        {
            return readable.TryGetValue(channel, out var queue) && queue.Count > 0;
        }

        public static P2Packet? ReadP2PPacket(int channel = 0)
        {
            if (!IsP2PPacketAvailable(channel))
            {
                return null;
            }
            return readable[channel].Dequeue();
        }

        // Called on the main thread from SteamClient.RunCallbacks for each packet the broker hands over.
        internal static void Arrived(SteamId from, int channel, byte[] data)
        {
            if (accepted.Contains(from.Value))
            {
                Queue(from, channel, data);
                return;
            }
            if (!pending.TryGetValue(from.Value, out var list))
            {
                pending[from.Value] = list = new List<(int, byte[])>();
            }
            list.Add((channel, data));
            OnP2PSessionRequest?.Invoke(from);
        }

        static void Queue(SteamId from, int channel, byte[] data)
        {
            if (!readable.TryGetValue(channel, out var queue))
            {
                readable[channel] = queue = new Queue<P2Packet>();
            }
            queue.Enqueue(new P2Packet { SteamId = from, Data = data });
        }
    }
}
