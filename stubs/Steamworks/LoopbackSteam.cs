// Part of the Steamworks stand-in (no Facepunch counterpart): this copy's link to the local broker on
// 127.0.0.1:STEAM_BROKER_PORT (default 27090). The first copy that finds the port free runs the broker itself.
// Requests wait for their answer; what the broker pushes is queued and applied in RunCallbacks (main thread), which
// also sends the lobby data set since the last frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Steamworks.Data;

namespace Steamworks
{
    internal static class LoopbackSteam
    {
        static readonly object gate = new object();
        static TcpClient client;
        static StreamWriter writer;
        static long nextRequest;
        static readonly ConcurrentDictionary<long, TaskCompletionSource<BrokerMessage>> waiting = new ConcurrentDictionary<long, TaskCompletionSource<BrokerMessage>>();
        static readonly ConcurrentQueue<BrokerMessage> pushed = new ConcurrentQueue<BrokerMessage>();
        static readonly Dictionary<ulong, LobbyState> lobbies = new Dictionary<ulong, LobbyState>();
        static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
        // The lobby data this copy set since the last frame (null: deleted), by lobby.
        static readonly Dictionary<ulong, Dictionary<string, string>> unsent = new Dictionary<ulong, Dictionary<string, string>>();

        internal static int Port => int.TryParse(Environment.GetEnvironmentVariable("STEAM_BROKER_PORT"), out var port) ? port : 27090;

        internal static string AccountFolder
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("STEAM_DATA_DIR");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Path.GetTempPath(), "steam-standin");
                }
                return Path.Combine(root, SteamClient.SteamId.Value.ToString());
            }
        }

        static void Connect()
        {
            lock (gate)
            {
                if (client != null)
                {
                    return;
                }
                LocalBroker.TryStart(Port);
                client = new TcpClient();
                client.NoDelay = true;
                client.Connect(IPAddress.Loopback, Port);
                var stream = client.GetStream();
                writer = new StreamWriter(stream) { AutoFlush = true };
                var reader = new StreamReader(stream);
                new Thread(() => ReadLoop(reader)) { IsBackground = true, Name = "steam-standin" }.Start();
            }
            Request(new BrokerMessage { Op = "hello", Value = SteamClient.Name });
        }

        static void ReadLoop(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = JsonConvert.DeserializeObject<BrokerMessage>(line);
                    if (message.Op == "reply" && waiting.TryRemove(message.Req, out var done))
                    {
                        done.SetResult(message);
                    }
                    else
                    {
                        pushed.Enqueue(message);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        internal static void Disconnect()
        {
            lock (gate)
            {
                client?.Close();
                client = null;
            }
        }

        internal static void Post(BrokerMessage message)
        {
            Connect();
            message.From = SteamClient.SteamId;
            var line = JsonConvert.SerializeObject(message);
            lock (gate)
            {
                // The lobby data set before goes out before what follows it.
                if (message.Op != "data")
                {
                    SendData();
                }
                writer.WriteLine(line);
            }
        }

        // Lobby data is held until the next frame (RunCallbacks), as Steam sends it: the members get the changes of a
        // frame in one message, with one OnLobbyDataChanged.
        internal static void PostData(SteamId lobby, string key, string value)
        {
            lock (gate)
            {
                if (!unsent.TryGetValue(lobby.Value, out var data))
                {
                    unsent[lobby.Value] = data = new Dictionary<string, string>();
                }
                data[key] = value;
            }
        }

        static void SendData()
        {
            lock (gate)
            {
                foreach (var pair in unsent)
                {
                    Post(new BrokerMessage { Op = "data", Lobby = pair.Key, State = new LobbyState { Id = pair.Key, Data = pair.Value } });
                }
                unsent.Clear();
            }
        }

        internal static BrokerMessage Request(BrokerMessage message)
        {
            message.Req = Interlocked.Increment(ref nextRequest);
            var done = new TaskCompletionSource<BrokerMessage>();
            waiting[message.Req] = done;
            Post(message);
            // Blocks the calling thread, the main thread included, for up to ten seconds and gives
            // null when no answer comes, whereas Steam's own calls return at once and answer later
            // through call results.
            return done.Task.Wait(10000) ? done.Task.Result : null;
        }

        internal static LobbyState Find(SteamId id)
        {
            return lobbies.TryGetValue(id.Value, out var state) ? state : null;
        }

        internal static void Remember(LobbyState state)
        {
            lobbies[state.Id] = state;
            foreach (var pair in state.Names)
            {
                names[pair.Key] = pair.Value;
            }
        }

        internal static void Forget(SteamId id)
        {
            lobbies.Remove(id.Value);
        }

        internal static string NameOf(SteamId id)
        {
            if (!names.TryGetValue(id.Value, out var name))
            {
                name = Request(new BrokerMessage { Op = "name", To = id })?.Value;
                if (name == null)
                {
                    return id.Value.ToString();
                }
                names[id.Value] = name;
            }
            return name;
        }

        // Applies what the broker pushed since the last call and raises the matching events.
        internal static void RunCallbacks()
        {
            SendData();
            while (pushed.TryDequeue(out var m))
            {
                try
                {
                    Apply(m);
                }
                catch (Exception e)
                {
                    // A failing handler is logged; the events after it are still delivered.
                    UnityEngine.Debug.LogError(e);
                }
            }
        }

        static void Apply(BrokerMessage m)
        {
            if (m.Op == "p2p")
            {
                SteamNetworking.Arrived(m.From, m.Number, m.Data ?? new byte[0]);
                return;
            }
            if (!lobbies.TryGetValue(m.Lobby, out var state))
            {
                return;
            }
            var lobby = new Lobby(m.Lobby);
            var friend = new Friend(m.From);
            switch (m.Op)
            {
                case "joined":
                    if (!state.Members.Contains(m.From))
                    {
                        state.Members.Add(m.From);
                    }
                    state.Names[m.From] = names[m.From] = m.Value;
                    SteamMatchmaking.MemberJoined(lobby, friend);
                    break;
                case "left":
                    state.Members.Remove(m.From);
                    state.MemberData.Remove(m.From);
                    state.Owner = m.To;
                    SteamMatchmaking.MemberLeft(lobby, friend);
                    break;
                case "data":
                    if (m.From != SteamClient.SteamId.Value)
                    {
                        LocalBroker.Change(state, m.State.Data);
                    }
                    SteamMatchmaking.DataChanged(lobby);
                    break;
                case "member":
                    // Member data is stored without raising any event, whereas Steam reports a
                    // member's data change, which Facepunch raises as OnLobbyMemberDataChanged.
                    if (!state.MemberData.TryGetValue(m.From, out var data))
                    {
                        state.MemberData[m.From] = data = new Dictionary<string, string>();
                    }
                    data[m.Key] = m.Value;
                    break;
                case "settings":
                    if (m.From != SteamClient.SteamId.Value)
                    {
                        state.MaxMembers = m.State.MaxMembers;
                        state.Joinable = m.State.Joinable;
                        state.Public = m.State.Public;
                    }
                    SteamMatchmaking.DataChanged(lobby);
                    break;
                case "chat":
                    SteamMatchmaking.Chat(lobby, friend, m.Value);
                    break;
            }
        }
    }
}
