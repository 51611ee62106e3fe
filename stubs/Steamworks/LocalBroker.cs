// Part of the Steamworks stand-in (no Facepunch counterpart): the broker that plays Steam's servers for the
// copies of the game on this machine. It listens on 127.0.0.1 only, keeps accounts' names, lobbies (owner,
// members, data, member data, settings) and game sockets' ports, and forwards chat and P2P packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;

namespace Steamworks
{
    internal static class LocalBroker
    {
        class Peer
        {
            public ulong Id;
            public StreamWriter Writer;

            public void Send(BrokerMessage message)
            {
                try
                {
                    Writer.WriteLine(JsonConvert.SerializeObject(message));
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        static readonly object gate = new object();
        static TcpListener listener;
        static readonly Dictionary<ulong, Peer> peers = new Dictionary<ulong, Peer>();
        static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
        static readonly Dictionary<ulong, LobbyState> lobbies = new Dictionary<ulong, LobbyState>();
        static readonly Dictionary<ulong, int> sockets = new Dictionary<ulong, int>();
        static ulong nextLobby = 109775240000000001UL;

        internal static void TryStart(int port)
        {
            try
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
            }
            catch (SocketException)
            {
                listener = null;
                return;
            }
            new Thread(AcceptLoop) { IsBackground = true, Name = "steam-standin-broker" }.Start();
        }

        static void AcceptLoop()
        {
            while (true)
            {
                var tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient tcp)
        {
            var stream = tcp.GetStream();
            var peer = new Peer { Writer = new StreamWriter(stream) { AutoFlush = true } };
            var reader = new StreamReader(stream);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = JsonConvert.DeserializeObject<BrokerMessage>(line);
                    lock (gate)
                    {
                        Handle(peer, message);
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (gate)
            {
                foreach (var lobby in lobbies.Values.Where(l => l.Members.Contains(peer.Id)).ToList())
                {
                    // A dropped connection leaves its lobbies with the same "left" message as a
                    // deliberate leave, so members cannot tell the two apart, whereas Steam
                    // reports a disconnect separately from a leave.
                    Leave(lobby, peer.Id);
                }
                sockets.Remove(peer.Id);
                peers.Remove(peer.Id);
            }
        }

        static void Reply(Peer peer, BrokerMessage request, BrokerMessage reply)
        {
            reply.Op = "reply";
            reply.Req = request.Req;
            peer.Send(reply);
        }

        static void Push(LobbyState lobby, BrokerMessage message, ulong skip = 0)
        {
            foreach (var member in lobby.Members)
            {
                if (member != skip && peers.TryGetValue(member, out var peer))
                {
                    peer.Send(message);
                }
            }
        }

        static LobbyState Copy(LobbyState lobby)
        {
            return JsonConvert.DeserializeObject<LobbyState>(JsonConvert.SerializeObject(lobby));
        }

        static void Handle(Peer peer, BrokerMessage m)
        {
            lobbies.TryGetValue(m.Lobby, out var lobby);
            var isOwner = lobby != null && lobby.Owner == m.From;
            switch (m.Op)
            {
                case "hello":
                    peer.Id = m.From;
                    peers[m.From] = peer;
                    names[m.From] = m.Value;
                    Reply(peer, m, new BrokerMessage());
                    break;
                case "name":
                    Reply(peer, m, new BrokerMessage { Value = names.TryGetValue(m.To, out var name) ? name : null });
                    break;
                case "create":
                    lobby = new LobbyState { Id = nextLobby++, Owner = m.From, MaxMembers = m.Number };
                    lobby.Members.Add(m.From);
                    lobby.Names[m.From] = names[m.From];
                    lobbies[lobby.Id] = lobby;
                    Reply(peer, m, new BrokerMessage { State = Copy(lobby) });
                    break;
                case "list":
                    // Every filter is matched as an equal string value; Steam's lobby search also
                    // supports numeric comparisons, near-value sorting and distance filters.
                    var found = lobbies.Values
                        .Where(l => l.Joinable && l.Public && l.Members.Count < l.MaxMembers)
                        .Where(l => m.Filters.All(f => l.Data.TryGetValue(f.Key, out var v) && v == f.Value))
                        .Select(Copy).ToList();
                    Reply(peer, m, new BrokerMessage { States = found });
                    break;
                case "join":
                    var result = lobby == null ? RoomEnter.DoesntExist
                        : lobby.Members.Contains(m.From) ? RoomEnter.Success
                        : !lobby.Joinable ? RoomEnter.NotAllowed
                        : lobby.Members.Count >= lobby.MaxMembers ? RoomEnter.Full
                        : RoomEnter.Success;
                    if (result == RoomEnter.Success && !lobby.Members.Contains(m.From))
                    {
                        lobby.Members.Add(m.From);
                        lobby.Names[m.From] = names[m.From];
                        Push(lobby, new BrokerMessage { Op = "joined", Lobby = lobby.Id, From = m.From, Value = names[m.From] }, m.From);
                    }
                    Reply(peer, m, new BrokerMessage { Number = (int)result, State = result == RoomEnter.Success ? Copy(lobby) : null });
                    break;
                case "leave":
                    if (lobby != null && lobby.Members.Contains(m.From))
                    {
                        Leave(lobby, m.From);
                    }
                    break;
                case "data":
                    if (isOwner)
                    {
                        Change(lobby, m.State.Data);
                        Push(lobby, m);
                    }
                    break;
                case "settings":
                    if (isOwner)
                    {
                        lobby.MaxMembers = m.State.MaxMembers;
                        lobby.Joinable = m.State.Joinable;
                        lobby.Public = m.State.Public;
                        Push(lobby, m);
                    }
                    break;
                case "member":
                    if (lobby != null && lobby.Members.Contains(m.From))
                    {
                        if (!lobby.MemberData.TryGetValue(m.From, out var data))
                        {
                            lobby.MemberData[m.From] = data = new Dictionary<string, string>();
                        }
                        data[m.Key] = m.Value;
                        Push(lobby, m, m.From);
                    }
                    break;
                case "chat":
                    if (lobby != null && lobby.Members.Contains(m.From))
                    {
                        Push(lobby, m);
                    }
                    break;
                case "p2p":
                    if (peers.TryGetValue(m.To, out var to))
                    {
                        to.Send(m);
                    }
                    break;
                case "socket":
                    if (m.Number == 0)
                    {
                        sockets.Remove(m.From);
                    }
                    else
                    {
                        sockets[m.From] = m.Number;
                    }
                    Reply(peer, m, new BrokerMessage());
                    break;
                case "findsocket":
                    Reply(peer, m, new BrokerMessage { Number = sockets.TryGetValue(m.To, out var port) ? port : 0 });
                    break;
            }
        }

        // Applies a frame's lobby data changes (a null value deletes its key).
        internal static void Change(LobbyState lobby, Dictionary<string, string> changes)
        {
            foreach (var change in changes)
            {
                if (change.Value == null)
                {
                    lobby.Data.Remove(change.Key);
                }
                else
                {
                    lobby.Data[change.Key] = change.Value;
                }
            }
        }

        // Removes a member; the first remaining member becomes owner when the owner leaves; an empty lobby goes.
        static void Leave(LobbyState lobby, ulong member)
        {
            lobby.Members.Remove(member);
            lobby.MemberData.Remove(member);
            if (lobby.Members.Count == 0)
            {
                lobbies.Remove(lobby.Id);
                return;
            }
            if (lobby.Owner == member)
            {
                lobby.Owner = lobby.Members[0];
            }
            Push(lobby, new BrokerMessage { Op = "left", Lobby = lobby.Id, From = member, To = lobby.Owner });
        }
    }
}
