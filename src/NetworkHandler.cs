using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The network singleton that every scene reaches (tag "NetworkHandler"). It keeps the Steam lobby this copy
/// is in and, once a game starts, the host's server socket (State Server) or the guest's connection to it
/// (State Client). Packets are TFMPacket objects in BinaryFormatter form, handed to PacketHandler.Publish on
/// the main thread. Offline (State None) nothing is sent; what the host would publish for itself still is.
/// </summary>
public class NetworkHandler : MonoBehaviour
{
    static NetworkHandler instance;

    public static NetworkHandler Instance
    {
        get
        {
            if (!instance)
            {
                new GameObject("NetworkHandler").AddComponent<NetworkHandler>();
            }
            return instance;
        }
    }

    // This copy's team ID: 0 offline, set by the host for itself and by SetIndexPacket on a guest.
    public static int PlayerIndex;

    public NetworkConnectState State { get; private set; }

    public Lobby NowLobby;
    public bool InLobby;

    public bool IsLobbyOwner => InLobby && NowLobby.IsOwnedBy(SteamClient.SteamId);

    public TFMSocketManager SocketManager;
    TFMConnectionManager Client;

    // Port of the socket that OpenServer(true) / Connect(_, true) use on 127.0.0.1.
    public ushort LocalPort = 27110;

    string reportedScene;

    void Awake()
    {
        if (instance)
        {
            Destroy(this);
            return;
        }
        instance = this;
        gameObject.tag = "NetworkHandler";
        DontDestroyOnLoad(gameObject);
        PacketHandler.Init();

        SteamMatchmaking.OnLobbyEntered += OnLobbyEntered;
        SteamMatchmaking.OnChatMessage += OnChatMessage;
    }

    void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }
        SteamMatchmaking.OnLobbyEntered -= OnLobbyEntered;
        SteamMatchmaking.OnChatMessage -= OnChatMessage;
    }

    // Creating or joining a lobby lands here; the member data is what the lobby rows and the host's team
    // building read for every member.
    void OnLobbyEntered(Lobby lobby)
    {
        NowLobby = lobby;
        InLobby = true;
        lobby.SetMemberData("TeamName", CommonStore.Data.TeamName);
        lobby.SetMemberData("TeamSymbol", Convert.ToBase64String(CommonStore.Data.TeamLogo?.RawData ?? new byte[0]));
        lobby.SetMemberData("CoachHair", CommonStore.Data.CoachHair.ToString());
        lobby.SetMemberData("CoachName", CommonStore.Data.CoachName);
    }

    // "/kick <steamid>" from the lobby owner (LobbyTeamInfo's kick button) makes that member leave.
    void OnChatMessage(Lobby lobby, Friend sender, string text)
    {
        if (!InLobby || lobby.Id.Value != NowLobby.Id.Value || !text.StartsWith("/kick "))
        {
            return;
        }
        if (lobby.IsOwnedBy(sender.Id) && ulong.TryParse(text.Substring(6), out var id) && id == SteamClient.SteamId.Value)
        {
            LeaveLobby();
        }
    }

    public void LeaveLobby()
    {
        if (InLobby)
        {
            NowLobby.Leave();
        }
        InLobby = false;
        NowLobby = default(Lobby);
    }

    public void OpenServer(bool isLocal)
    {
        SocketManager = isLocal
            ? SteamNetworkingSockets.CreateNormalSocket<TFMSocketManager>(NetAddress.LocalHost(LocalPort))
            : SteamNetworkingSockets.CreateRelaySocket<TFMSocketManager>();
        State = NetworkConnectState.Server;
    }

    public void Connect(SteamId host, bool isLocal)
    {
        Client = isLocal
            ? SteamNetworkingSockets.ConnectNormal<TFMConnectionManager>(NetAddress.LocalHost(LocalPort))
            : SteamNetworkingSockets.ConnectRelay<TFMConnectionManager>(host);
        State = Client == null ? NetworkConnectState.None : NetworkConnectState.Client;
        reportedScene = null;
    }

    // End of a game on the host; with leaveLobby the Steam lobby is left too.
    public void CloseServer(bool leaveLobby)
    {
        SocketManager?.Close();
        SocketManager = null;
        State = NetworkConnectState.None;
        PlayerIndex = 0;
        if (leaveLobby)
        {
            LeaveLobby();
        }
    }

    // End of a game on a guest: back to the lobby's room (or the lobby list once the lobby is left).
    public void Disconnect(bool leaveLobby)
    {
        Client?.Close();
        Client = null;
        State = NetworkConnectState.None;
        PlayerIndex = 0;
        if (leaveLobby)
        {
            LeaveLobby();
        }
        if (!InLobby)
        {
            SceneManager.LoadScene("RoomListScene");
        }
        else
        {
            SceneManager.LoadScene(NowLobby.GetData("GameType") == "SingleMatch" ? "SingleMatchLobbyScene" : "LeagueLobbyScene");
        }
    }

    void Update()
    {
        SocketManager?.Receive();
        if (Client == null)
        {
            return;
        }
        Client.Receive();
        // The host waits on the scene a guest has loaded (GetUserData(index, "NowScene")).
        var scene = SceneManager.GetActiveScene().name;
        if (Client != null && Client.Connected && scene != reportedScene)
        {
            reportedScene = scene;
            SendToServer(new UserDataPacket { Key = "NowScene", Value = scene });
        }
    }

    // Binds the connection to the team whose LastPlayer is that guest, and tells the guest its index.
    public void SetClientPlayerIndex(uint connectionId)
    {
        var steamId = SocketManager.GetSteamId(connectionId);
        var team = Store.Global.QuerySingle<TeamInfo>(t => t.LastPlayer == steamId);
        SocketManager.Players[team.ID] = connectionId;
        SendToClient(connectionId, new SetIndexPacket { Index = team.ID });
    }

    public static byte[] Serialize(TFMPacket packet)
    {
        using (var stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, packet);
            return stream.ToArray();
        }
    }

    public static TFMPacket Deserialize(byte[] data, SerializationBinder binder = null)
    {
        using (var stream = new MemoryStream(data))
        {
            return (TFMPacket)new BinaryFormatter { Binder = binder }.Deserialize(stream);
        }
    }

    public void SendToClient(uint connectionId, TFMPacket packet)
    {
        var data = Serialize(packet);
        foreach (var connection in SocketManager.Connected)
        {
            if (connection.Id == connectionId)
            {
                connection.SendMessage(data);
            }
        }
    }

    // To one team: the host's own index is published here, a bot's or a dropped player's goes nowhere.
    public void SendToPlayer<T>(int playerIndex, T packet) where T : TFMPacket
    {
        if (playerIndex == PlayerIndex)
        {
            PacketHandler.Publish(packet);
            return;
        }
        if (State == NetworkConnectState.Server && SocketManager.Players.TryGetValue(playerIndex, out var connectionId))
        {
            SendToClient(connectionId, packet);
        }
    }

    public void SendToServer<T>(T packet) where T : TFMPacket
    {
        if (State == NetworkConnectState.Client)
        {
            Client.Connection.SendMessage(Serialize(packet));
        }
        else if (State == NetworkConnectState.Server)
        {
            packet.PlayerIndex = PlayerIndex;
            PacketHandler.Publish(packet);
        }
    }

    // The server acting for an AI team.
    public void SendToServerBot<T>(int playerIndex, T packet) where T : TFMPacket
    {
        packet.PlayerIndex = playerIndex;
        PacketHandler.Publish(packet);
    }

    // To every guest; with channel the host publishes it for itself as well.
    public void BroadcastToClient<T>(T packet, bool channel = false) where T : TFMPacket
    {
        if (State != NetworkConnectState.Server)
        {
            return;
        }
        var data = Serialize(packet);
        foreach (var connection in SocketManager.Connected)
        {
            connection.SendMessage(data);
        }
        if (channel)
        {
            PacketHandler.Publish(packet);
        }
    }

    public bool IsConnected(int playerIndex)
    {
        if (State == NetworkConnectState.Server && playerIndex == PlayerIndex)
        {
            return true;
        }
        return SocketManager != null && SocketManager.Players.TryGetValue(playerIndex, out var connectionId)
            && SocketManager.Connected.Exists(c => c.Id == connectionId);
    }

    [SubscribePacket]
    public static void OnSetIndex(SetIndexPacket packet)
    {
        PlayerIndex = packet.Index;
    }

    [SubscribePacket]
    public static void OnStoreSync(StoreSyncPacket packet)
    {
        Store.Global.Data = packet.Data;
        Store.Global.InitEntry();
    }

    [SubscribePacket]
    public static void OnChangeScene(ChangeScenePacket packet)
    {
        SceneManager.LoadScene(packet.SceneName);
    }
}
