using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The multiplayer league's shared state (chat, who is ready, the coaches in the waiting room) and, on the host,
/// the day flow: when every player has ended the scene (EndLeagueScenePacket), the host either starts today's
/// matches or advances the day, and moves everyone to the next scene. Made on first use; survives scene loads.
/// </summary>
public class MultiLeagueHandler : MonoBehaviour
{
    static MultiLeagueHandler instance;

    public static MultiLeagueHandler Instance
    {
        get
        {
            if (!instance)
            {
                var obj = new GameObject("MultiLeagueHandler");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<MultiLeagueHandler>();
            }
            return instance;
        }
    }

    // Human players in the game (host included); set by the host when the game starts.
    public static int PlayerCount;

    public List<ChatData> Chat = new List<ChatData>();
    public HashSet<int> Ready = new HashSet<int>();
    public List<Waiting> Waitings = new List<Waiting>();

    void Update()
    {
        var network = NetworkHandler.Instance;
        if (network.State != NetworkConnectState.Server)
        {
            return;
        }
        // Every human player has a coach in the waiting room; when that set changes, everyone gets it anew.
        var players = new List<int> { NetworkHandler.PlayerIndex };
        players.AddRange(network.SocketManager.Players.Keys.Where(network.IsConnected));
        if (players.Count == Waitings.Count && players.All(p => Waitings.Exists(w => w.PlayerIndex == p)))
        {
            return;
        }
        network.BroadcastToClient(new ClearWaitingPacket(), true);
        foreach (var player in players)
        {
            network.BroadcastToClient(new WaitingEnterPacket { ID = player, X = 0, Y = 0 }, true);
        }
    }

    [SubscribePacket]
    public static void OnPlayerCount(PlayerCountPacket packet)
    {
        PlayerCount = packet.PlayerCount;
    }

    [SubscribePacket]
    public static void OnChat(ChatPacket packet)
    {
        NetworkHandler.Instance.BroadcastToClient(new ChatResponsePacket
        {
            Data = new ChatData { PlayerIndex = packet.PlayerIndex, Text = packet.Text }
        }, true);
    }

    [SubscribePacket]
    public static void OnChatResponse(ChatResponsePacket packet)
    {
        Instance.Chat.Add(packet.Data);
    }

    [SubscribePacket]
    public static void OnWaitingMove(WaitingMovePacket packet)
    {
        NetworkHandler.Instance.BroadcastToClient(new WaitingMoveResponsePacket
        {
            ID = packet.PlayerIndex,
            X = packet.X,
            Y = packet.Y
        }, true);
    }

    [SubscribePacket]
    public static void OnWaitingMoveResponse(WaitingMoveResponsePacket packet)
    {
        var waiting = Instance.Waitings.Find(w => w.PlayerIndex == (int)packet.ID);
        if (waiting != null)
        {
            waiting.Pos = new Vector2(packet.X, packet.Y);
        }
    }

    [SubscribePacket]
    public static void OnWaitingMoveState(WaitingMoveStatePacket packet)
    {
        NetworkHandler.Instance.BroadcastToClient(new WaitingMoveStateResponsePacket
        {
            ID = packet.PlayerIndex,
            IsMove = packet.IsMove
        }, true);
    }

    [SubscribePacket]
    public static void OnWaitingMoveStateResponse(WaitingMoveStateResponsePacket packet)
    {
        var waiting = Instance.Waitings.Find(w => w.PlayerIndex == (int)packet.ID);
        if (waiting != null)
        {
            waiting.IsMoving = packet.IsMove;
        }
    }

    [SubscribePacket]
    public static void OnWaitingEnter(WaitingEnterPacket packet)
    {
        Instance.Waitings.Add(new Waiting { PlayerIndex = packet.ID, Pos = new Vector2(packet.X, packet.Y) });
    }

    [SubscribePacket]
    public static void OnClearWaiting(ClearWaitingPacket packet)
    {
        Instance.Waitings.Clear();
    }

    [SubscribePacket]
    public static void OnReadyState(ReadyStatePacket packet)
    {
        Instance.Ready = packet.Ready;
    }

    // Host: a player has finished the management day (Manage) or watched today's matches (Match).
    [SubscribePacket]
    public static void OnEndLeagueScene(EndLeagueScenePacket packet)
    {
        var network = NetworkHandler.Instance;
        var ready = new HashSet<int>(Instance.Ready) { packet.PlayerIndex };
        if (ready.Count < PlayerCount)
        {
            network.BroadcastToClient(new ReadyStatePacket { Ready = ready }, true);
            return;
        }
        network.BroadcastToClient(new ReadyStatePacket { Ready = new HashSet<int>() }, true);
        // The players have managed their day: the bots (teams with no player) manage theirs.
        if (packet.State == MultiLeagueState.Manage)
        {
            foreach (var bot in Store.Global.Query<TeamInfo>(t => t.LastPlayer == null))
            {
                bot.MultiAIProcessDay();
            }
        }

        var today = Store.Global.Get<TodayData>(0);
        var hasMatch = Store.Global.Query<MatchSchedule>(s => s.Date.Season == today.Time.Season && s.Date.Day == today.Time.Day).Count > 0;
        string scene;
        if (packet.State == MultiLeagueState.Manage && hasMatch)
        {
            MatchFlowHandler.Instance.InitMatchFlow();
            scene = "MatchScene";
        }
        else
        {
            TodayData.ToNext();
            scene = "InGameScene";
        }
        network.BroadcastToClient(new ChangeScenePacket { SceneName = scene });
        SceneManager.LoadScene(scene);
    }
}
