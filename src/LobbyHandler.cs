/*
 * Drives a Steam lobby screen. It hooks Steam matchmaking events to post enter, leave and chat
 * lines, and it accepts P2P sessions only from lobby members. SendPacket serializes a TFMPacket
 * and splits it into framed chunks. Update reads incoming chunks, rebuilds the message and passes
 * it to the overridable HandleMessageFrom. Lobby data keys such as IsNewGame, RunCount,
 * ChampionUseType and ChampionBalanceType decide which panel and descriptions appear. Start
 * subscribes the static Steam events and OnDestroy removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyHandler : MonoBehaviour
{
    /// <summary>
    /// Holds the message being reassembled in Update. Chunks are appended in arrival order until
    /// one marked done arrives, and then the list is cleared.
    /// </summary>
    private List<byte> Buffer = new List<byte>();

    public InputHandler Input;
    public Config Config;

    public Text Title;

    public GameObject ReadyButton;
    public GameObject StartButton;
    public Button CloseButton;

    public Transform Chat;
    public ScrollRect ChatRect;
    public GameObject InfoChatPrefab;
    public GameObject SayChatPrefab;

    public GameObject HostContainer;
    public GameObject GuestContainer;
    public I18nLabel DescLabel;

    public BalanceChampPopup BalancePopup;
    public UsingChampPopup UsingPopup;
    public I18nLabel GuestChampionUse;
    public I18nLabel GuestChampionBalance;
    public GameObject GuestChampionUseDetail;
    public GameObject GuestChampionBalanceDetail;

    /// <summary>
    /// Set by AddStartGameChat and never cleared here. Once true, Update hides the host panel,
    /// shows the guest panel and disables CloseButton, and the guest detail buttons stay hidden.
    /// </summary>
    protected bool IsStartGame;

    /// <summary>
    /// Parsed from lobby data on every read, and NewGameHostPanel creates lobbies with the value 1.
    /// Readiness is stored per member as this number, so a ready mark left from an earlier run no
    /// longer matches.
    /// </summary>
    public int RunCount => int.Parse(NetworkHandler.Instance.NowLobby.GetData("RunCount"));

    protected void StartGame()
    {
        // Every other member gets a StartGamePacket. The local player sends nothing to itself and
        // only marks the start locally below.
        foreach (var member in NetworkHandler.Instance.NowLobby.Members)
        {
            if (member.Id == SteamClient.SteamId)
            {
                continue;
            }

            SendPacket(member.Id, new StartGamePacket());
        }

        AddStartGameChat();
    }

    protected void AddStartGameChat()
    {
        IsStartGame = true;
        var chatObj = Instantiate(InfoChatPrefab);
        chatObj.transform.SetParent(Chat.transform, false);
        chatObj.GetComponent<I18nLabel>().text = "multiplayer.chat.start";
        chatObj.GetComponent<LobbyChat>().SetInfoColor();
        chatObj.GetComponent<LobbyChat>().InitSize();
        StartCoroutine(ScrollRoutine());
        // Runs after IsStartGame is set, so the guest detail buttons are re-evaluated and hidden.
        InitGuest();
    }

    public virtual void Start()
    {
        // The owner of a continuing game keeps the existing Store.Global, and everyone else gets a
        // fresh Store. The popups are initialised after this because they read Store.Global.
        if (!NetworkHandler.Instance.IsLobbyOwner ||
            NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False")
        {
            Store.Global = new Store(Config);
        }
        UsingPopup.Init();
        BalancePopup.Init();

        SteamMatchmaking.OnLobbyMemberJoined += OnMemberJoin;
        SteamMatchmaking.OnLobbyMemberLeave += OnLobbyMemberLeave;
        SteamMatchmaking.OnChatMessage += OnChatMessage;
        SteamMatchmaking.OnLobbyDataChanged += OnLobbyDataChanged;
        Title.text = NetworkHandler.Instance.NowLobby.GetData("Title");

        // Posts the local player's own entry line through the same handler used for other members.
        OnMemberJoin(NetworkHandler.Instance.NowLobby, new Friend(SteamClient.SteamId));

        var network = NetworkHandler.Instance;
        network.NowLobby.SetJoinable(true);

        // The two panels are complementary: the host panel shows only for the owner of a new game
        // before it starts, and the guest panel shows in every other case. Update re-applies this
        // each frame.
        HostContainer.SetActive(!IsStartGame && network.IsLobbyOwner && network.NowLobby.GetData("IsNewGame") != "False");
        GuestContainer.SetActive(IsStartGame || !network.IsLobbyOwner || network.NowLobby.GetData("IsNewGame") == "False");

        // A guest joining a continuing game announces itself to the owner with a LobbyEnterPacket;
        // the reaction is left to HandleMessageFrom overrides.
        if (NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False"
            && !NetworkHandler.Instance.IsLobbyOwner)
        {
            SendPacket(NetworkHandler.Instance.NowLobby.Owner.Id, new LobbyEnterPacket());
        }

        SteamNetworking.OnP2PSessionRequest += OnP2pSessionRequest;
    }

    private void OnP2pSessionRequest(SteamId id)
    {
        // Sessions are accepted only from users currently in the lobby, and other requests get no
        // answer.
        if (NetworkHandler.Instance.NowLobby.Members.Count(m => m.Id == id) != 0)
        {
            SteamNetworking.AcceptP2PSessionWithUser(id);
        }
    }

    public void SendPacket(SteamId id, TFMPacket packet)
    {
        var formatter = new BinaryFormatter();
        byte[] buffer;

        using (var stream = new MemoryStream())
        {
            formatter.Serialize(stream, packet);
            buffer = stream.ToArray();
        }

        // Chunks hold at most 50000 bytes each. Each chunk is framed as a bool done flag, an int32
        // length and the bytes, which is the layout Update reads back. For a 120000-byte buffer,
        // chunks start at 0, 50000 and 100000 with sizes 50000, 50000 and 20000, and only the
        // third has i >= 70000 and is done. A buffer of exactly 50000 bytes goes as one done
        // chunk.
        for (var i = 0; i < buffer.Length; i += 50000)
        {
            var b = new LobbyBufferPacket()
            {
                Buffer = buffer.Skip(i).Take(50000).ToArray(),
                IsDone = i >= buffer.Length - 50000
            };
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(b.IsDone);
                writer.Write(b.Buffer.Length);
                writer.Write(b.Buffer);
                writer.Flush();
                // A reliable send keeps chunks in order, which the reassembly in Update depends
                // on.
                SteamNetworking.SendP2PPacket(id, stream.ToArray(), -1, 0, P2PSend.Reliable);
            }
        }
    }

    private void OnLobbyDataChanged(Lobby obj)
    {
        // Any lobby data change refreshes the views: non-owners re-run InitHost, which is empty
        // here, and every client re-runs InitGuest.
        if (!NetworkHandler.Instance.IsLobbyOwner)
        {
            InitHost();
        }
        InitGuest();
    }

    protected virtual void InitHost()
    {
    }

    public void SetChampionUseTypeDesc()
    {
        // Any value other than "Total", including an unset one, shows the custom text.
        if (NetworkHandler.Instance.NowLobby.GetData("ChampionUseType") == "Total")
        {
            SetDesc("multiplayer.1v1.desc.champion_use.total");
        }
        else
        {
            SetDesc("multiplayer.1v1.desc.champion_use.custom");
        }
    }

    public void SetChampionBalanceDesc()
    {
        // Any value other than "Base" shows the custom balance text.
        if (NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType") == "Base")
        {
            SetDesc("multiplayer.1v1.desc.champion_balance.base");
        }
        else
        {
            SetDesc("multiplayer.1v1.desc.champion_balance.custom");
        }
    }

    public void SetDesc(string label)
    {
        DescLabel.text = label;
    }

    private void OnLobbyMemberLeave(Lobby lobby, Friend leave)
    {
        // Closes the P2P session with the departing user before posting a leave line with their
        // name.
        SteamNetworking.CloseP2PSessionWithUser(leave.Id);

        var chatObj = Instantiate(InfoChatPrefab);
        chatObj.transform.SetParent(Chat.transform, false);
        chatObj.GetComponent<I18nLabel>().text = "multiplayer.chat.leave";
        chatObj.GetComponent<I18nLabel>().SetBuildParam(new Dictionary<string, string>()
        {
            { "id", leave.Name }
        });
        chatObj.GetComponent<LobbyChat>().SetInfoColor();
        chatObj.GetComponent<LobbyChat>().InitSize();
        StartCoroutine(ScrollRoutine());
    }

    private void OnMemberJoin(Lobby lobby, Friend joined)
    {
        var chatObj = Instantiate(InfoChatPrefab);
        chatObj.transform.SetParent(Chat.transform, false);
        chatObj.GetComponent<I18nLabel>().text = "multiplayer.chat.enter";
        chatObj.GetComponent<I18nLabel>().SetBuildParam(new Dictionary<string, string>()
        {
            {"id", joined.Name}
        });
        chatObj.GetComponent<LobbyChat>().SetInfoColor();
        chatObj.GetComponent<LobbyChat>().InitSize();
        StartCoroutine(ScrollRoutine());
    }

    private void OnChatMessage(Lobby lobby, Friend say, string data)
    {
        // Messages beginning with '/' are not shown in the chat.
        if (data[0] == '/')
        {
            return;
        }

        var chatObj = Instantiate(SayChatPrefab);
        chatObj.transform.SetParent(Chat.transform, false);
        chatObj.GetComponent<Text>().text = (say.Name + " : " + data);

        if (say.IsMe)
        {
            chatObj.GetComponent<LobbyChat>().SetMyChatColor();
        }
        else
        {
            chatObj.GetComponent<LobbyChat>().SetOtherChatColor();
        }

        chatObj.GetComponent<LobbyChat>().InitSize();
        StartCoroutine(ScrollRoutine());
    }

    /// <summary>
    /// Waits until the end of the frame so the entry added this frame is part of the layout, then
    /// sets the position to 0, the bottom of the chat.
    /// </summary>
    protected IEnumerator ScrollRoutine()
    {
        yield return new WaitForEndOfFrame();
        ChatRect.verticalNormalizedPosition = 0f;
    }

    protected virtual void OnDestroy()
    {
        // The Steam events are static, so handlers are removed here to stop them calling into a
        // destroyed object. P2P sessions with all members are also closed.
        SteamMatchmaking.OnLobbyMemberJoined -= OnMemberJoin;
        SteamMatchmaking.OnLobbyMemberLeave -= OnLobbyMemberLeave;
        SteamMatchmaking.OnChatMessage -= OnChatMessage;
        SteamMatchmaking.OnLobbyDataChanged -= OnLobbyDataChanged;

        foreach (var member in NetworkHandler.Instance.NowLobby.Members)
        {
            SteamNetworking.CloseP2PSessionWithUser(member.Id);
        }

        SteamNetworking.OnP2PSessionRequest -= OnP2pSessionRequest;
    }

    /// <summary>
    /// A detail button appears beside a guest label only before the start and only when that
    /// setting is "Custom". The label's right offset then moves from -4 to -44 to make room for it.
    /// </summary>
    private void SetGuestDetailButtons()
    {
        if (!IsStartGame && NetworkHandler.Instance.NowLobby.GetData("ChampionUseType") == "Custom")
        {
            GuestChampionUseDetail.SetActive(true);
            GuestChampionUse.rectTransform.offsetMax = new Vector2(-44, -4);
        }
        else
        {
            GuestChampionUseDetail.SetActive(false);
            GuestChampionUse.rectTransform.offsetMax = new Vector2(-4, -4);

        }

        if (!IsStartGame && NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType") == "Custom")
        {
            GuestChampionBalanceDetail.SetActive(true);
            GuestChampionBalance.rectTransform.offsetMax = new Vector2(-44, -4);
        }
        else
        {
            GuestChampionBalanceDetail.SetActive(false);
            GuestChampionBalance.rectTransform.offsetMax = new Vector2(-4, -4);
        }
    }

    public virtual void InitGuest()
    {
        SetGuestDetailButtons();
    }

    /// <summary>
    /// Skips the owner, and every other member must hold IsReady equal to the current RunCount.
    /// With RunCount 2, a member still at "1" from the first run, or at "0" after toggling off,
    /// makes this false. A lobby with only the owner returns true.
    /// </summary>
    public bool AllReady()
    {
        var network = NetworkHandler.Instance;
        foreach (var member in network.NowLobby.Members)
        {
            if (network.NowLobby.Owner.Id == member.Id)
            {
                continue;
            }
            if (network.NowLobby.GetMemberData(member, "IsReady") != $"{RunCount}")
            {
                return false; // 준비를 안함
            }
        }

        return true;
    }

    protected virtual void HandleMessageFrom(SteamId id, byte[] data)
    {
    }

    protected virtual void Update()
    {
        var network = NetworkHandler.Instance;

        HostContainer.SetActive(!IsStartGame && network.IsLobbyOwner && network.NowLobby.GetData("IsNewGame") != "False");
        GuestContainer.SetActive(IsStartGame || !network.IsLobbyOwner || network.NowLobby.GetData("IsNewGame") == "False");

        CloseButton.interactable = !IsStartGame;

        // Drains every waiting P2P packet in this frame.
        while (SteamNetworking.IsP2PPacketAvailable())
        {
            var packet = SteamNetworking.ReadP2PPacket();
            if (packet != null)
            {
                using (var stream = new MemoryStream(packet.Value.Data))
                using (var reader = new BinaryReader(stream))
                {
                    var p = new LobbyBufferPacket { IsDone = reader.ReadBoolean() };
                    var length = reader.ReadInt32();
                    // A chunk whose declared length is negative or larger than the bytes left
                    // after the header is dropped without touching Buffer.
                    if (length < 0 || length > stream.Length - stream.Position)
                    {
                        continue;
                    }
                    p.Buffer = reader.ReadBytes(length);
                    Buffer.AddRange(p.Buffer);
                    // A done chunk hands the whole accumulated message to HandleMessageFrom with
                    // that chunk's sender, then empties Buffer for the next message.
                    if (p.IsDone)
                    {
                        HandleMessageFrom(packet.Value.SteamId, Buffer.ToArray());
                        Buffer.Clear();
                    }
                }
            }
        }
    }

    public void ToggleReady()
    {
        var network = NetworkHandler.Instance;
        // Ready is stored as the current RunCount and not ready as "0". A stale value from an
        // earlier run counts as not ready, so toggling sets it to ready.
        if (network.NowLobby.GetMemberData(new Friend(SteamClient.SteamId), "IsReady") ==
            $"{RunCount}")
        {
            network.NowLobby.SetMemberData("IsReady", $"0");
        }
        else
        {
            network.NowLobby.SetMemberData("IsReady", $"{RunCount}");
        }
    }

    public void Leave()
    {
        // Leaves the lobby before loading RoomListScene. Unloading this scene triggers OnDestroy,
        // which unsubscribes the Steam events.
        NetworkHandler.Instance.LeaveLobby();
        SceneManager.LoadScene("RoomListScene");
    }
}
