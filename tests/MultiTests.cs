using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Multiplayer between two copies of the game: each copy is its own process (`dotnet Tests.dll match-host DIR` ...)
// that plays the engine's part for the scenes it passes through; Steam is the loopback stand-in.
public class MultiTests
{
    public static int Main(string[] args)
    {
        if (args.Length != 2) return 2;
        // `worlds-final DIR`: a career saved on the day of its Worlds final (SeasonEndTests.WorldsFinal).
        if (args[0] == "worlds-final") return SeasonEndTests.WorldsFinal(args[1]) == null ? 1 : 0;
        var role = args[0].Split('-');
        return MultiPeer.Run(role[1] == "host", role[0] == "league", args[1]);
    }

    [Fact]
    public void HostAndGuestGoThroughALobbyIntoASet()
    {
        var (host, guest) = Play("match");
        Assert.Contains("in set: MatchScene", host);
        Assert.Contains("in set: MatchScene as team 1", guest);
        // Both copies end on the same sets won (host's team first), the host's flow with them, and nothing threw.
        var result = System.Text.RegularExpressions.Regex.Match(host, @"result: (\d)-(\d), flow (\d)-(\d) \(\d+ frames, 0 exceptions\)");
        Assert.True(result.Success, host);
        Assert.Equal(result.Groups[1].Value + "-" + result.Groups[2].Value, result.Groups[3].Value + "-" + result.Groups[4].Value);
        Assert.Equal("2", new[] { result.Groups[1].Value, result.Groups[2].Value }.Max());
        Assert.Matches(@"result: " + result.Groups[1].Value + "-" + result.Groups[2].Value + @" \(\d+ frames, 0 exceptions\)", guest);
    }

    [Fact]
    public void LeagueDayAdvancesForHostAndGuestTogether()
    {
        var (host, guest) = Play("league");
        Assert.Contains("day 2021/2", host);
        Assert.Contains("day 2021/2 as team 1", guest);
        Assert.Contains("chat from 1: on day 2", host);
        Assert.Contains("league chat: GuestCoach: on day 2", host);
        Assert.Contains("lobby chat: GuestCoach : ready soon", host);
    }

    static (string, string) Play(string mode)
    {
        var dir = Path.Combine(Path.GetTempPath(), "multitest-" + Guid.NewGuid().ToString("N"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var host = Spawn(mode + "-host", dir, port, 7001, "HostCoach");
        var guest = Spawn(mode + "-guest", dir, port, 7002, "GuestCoach");
        var hostOut = host.StandardOutput.ReadToEndAsync();
        var guestOut = guest.StandardOutput.ReadToEndAsync();
        var hostErr = host.StandardError.ReadToEndAsync();
        var guestErr = guest.StandardError.ReadToEndAsync();
        var done = host.WaitForExit(180000) & guest.WaitForExit(180000);
        if (!done)
        {
            try { host.Kill(); } catch (InvalidOperationException) { }
            try { guest.Kill(); } catch (InvalidOperationException) { }
        }
        var log = "host:\n" + hostOut.Result + hostErr.Result + "\nguest:\n" + guestOut.Result + guestErr.Result;
        Assert.True(done, log);
        Assert.True(host.ExitCode == 0 && guest.ExitCode == 0, log);
        return (hostOut.Result, guestOut.Result);
    }

    static Process Spawn(string role, string dir, int port, ulong id, string name)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{typeof(MultiTests).Assembly.Location}\" {role} \"{Path.Combine(dir, role)}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["STEAM_ID"] = id.ToString();
        info.Environment["STEAM_NAME"] = name;
        info.Environment["STEAM_BROKER_PORT"] = port.ToString();
        info.Environment["STEAM_DATA_DIR"] = dir;
        return Process.Start(info);
    }
}

// One copy of the game, on the start's own scenes and as a player presses its buttons and keys: it makes its
// profile from the title's multiplayer menu and opens the lobby list. The host makes a room (1-v-1 or league) and
// starts when the guest is ready; the guest finds the room in the list, joins and readies. A 1-v-1 plays its sets
// in MatchScene to the match's result on both; a league starts on day 1 in the game scene, both end the day and
// meet again on day 2.
static class MultiPeer
{
    static Program program;
    static bool playing;

    public static int Run(bool isHost, bool isLeague, string folder)
    {
        program = new Program(folder);
        if (!UnityEngine.Object.FindObjectOfType<SteamworksHandler>()) new GameObject("SteamworksHandler", typeof(SteamworksHandler));
        var network = NetworkHandler.Instance;
        program.Load("TitleScene");
        Press("MultiplayerButtons.Open", "ProfilePanel.Open", "ProfilePanel.TeamName=" + (isHost ? "Host Team" : "Guest Team"),
            "ProfilePanel.CoachName=" + SteamClient.Name, "Y", "MultiplayerButtons.OpenLobbyList");
        if (!Until(() => Scene == "RoomListScene")) return Fail("no lobby list");

        if (isHost)
        {
            Press("NewGameHostPanel.Open", "NewGameHostPanel.Title=" + (isLeague ? "league test" : "multi test"), "NewGameHostPanel.SetSingleMatch=" + !isLeague, "Y");
            if (isLeague)
            {
                if (!Until(() => Scene == "LeagueLobbyScene" && network.NowLobby.MemberCount == 2 && Lobby().AllReady())) return Fail("guest never ready");
                var said = Lobby().Chat.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).FirstOrDefault(t => t.Contains(" : "));
                Console.WriteLine("lobby chat: " + said);
                Press("LobbyTeamContainer.AddBot", "LobbyTeamContainer.AddBot");
                Until(() => ((LeagueLobby)Lobby()).Teams.Teams.Count == 4);
                Press("LeagueLobby.Run");
                return Day(network, true);
            }
            if (!Until(() => Scene == "SingleMatchLobbyScene" && network.NowLobby.MemberCount == 2 && Lobby().AllReady())) return Fail("guest never ready");
            Press("SingleMatchLobby.Run");
        }
        else
        {
            // The room is picked once the host's room scene has written its settings (as a player sees it).
            var settled = isLeague ? new[] { "Round", "BotID" } : new[] { "NeedWin", "ChampionUseType" };
            if (!Until(() => Settled(settled) && UnityEngine.Object.FindObjectOfType<LobbyRoom>(), () => Press("LobbyList.Refresh"), 60)) return Fail("no room listed");
            Press("LobbyRoom.Select", "LobbyList.Join");
            var lobby = isLeague ? "LeagueLobby" : "SingleMatchLobby";
            if (!Until(() => Scene == lobby + "Scene" && (isLeague ? network.NowLobby.GetData("PlayerCount") != "" : network.NowLobby.GetData("AthleteType") == "Draft")))
                return Fail("room settings never came");
            if (isLeague) Press("LobbyChatInput.text=ready soon", "LobbyChatInput.OnEndEdit");
            Press(lobby + ".ToggleReady");
            if (isLeague) return Day(network, false);
        }

        // The draft (the room's default): each side picks the first six athletes shown (a click on the first, then
        // Right A), and readies.
        if (!Until(() => Scene == "SingleMatchDraftScene")) return Fail("no draft");
        Press("DraftSelectSlot.Select", "Right", "A", "Right", "A", "Right", "A", "Right", "A", "Right", "A", "DraftHandler.Ready");
        if (!Until(() => Scene == "MatchScene")) return Fail("the set never started");
        var match = Store.Global.Get<MatchSchedule>(0);
        Console.WriteLine($"match: {match.BlueTeam.LastPlayer} vs {match.RedTeam.LastPlayer}, need {match.NeedWin}");
        Console.WriteLine(isHost
            ? $"in set: MatchScene, flows {MatchFlowHandler.Instance.States.Count}"
            : $"in set: MatchScene as team {NetworkHandler.PlayerIndex}");
        // The set is played as offline, with the keys a player would press (Key). The host's flow ends once both
        // copies have reported the final set's end.
        // The match scene's handler (the guest may load the scene more than once: the last one plays).
        var handler = (MatchHandler)program.RootComponent;
        var state = MatchFlowHandler.Instance.States.FirstOrDefault();
        playing = true;
        // Coarser frames (1/15 s) for the set: its animations, banners and turn clocks take a quarter of the frames.
        EngineHost.FrameTime = 1f / 15;
        int Sets(string team) => (int)typeof(MatchHandler).GetField(team, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handler = program.RootComponent as MatchHandler ?? handler);
        if (!Until(() => (Sets("Team1Match") == match.NeedWin || Sets("Team2Match") == match.NeedWin) && (!isHost || state.IsEnd), null, 150))
            return Fail($"the set never ended (phase {handler.Phase}, sets {Sets("Team1Match")}-{Sets("Team2Match")})");
        playing = false;
        Console.WriteLine($"result: {Sets("Team1Match")}-{Sets("Team2Match")}" + (isHost ? $", flow {state.BlueMatch}-{state.RedMatch}" : "")
            + $" ({Time.frameCount} frames, {EngineHost.Exceptions.Count} exceptions)");
        foreach (var e in EngineHost.Exceptions.Take(3)) Console.WriteLine(e);
        // The host's Steam broker lives in its process: the guest is done first.
        if (!isHost) Until(() => false, null, 2);
        else Until(() => !network.IsConnected(1), null, 10);
        return 0;
    }

    // Ban/pick: Right past the champions already banned or picked, A on a free one (on the other side's turn the
    // panel takes no input); elsewhere Y, which readies the line-up and swap screens.
    static string Key()
    {
        if (((MatchHandler)program.RootComponent).Phase != MatchPhase.BanPick) return "Y";
        var selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        var slot = selected ? selected.GetComponent<BanPickSlot>() : null;
        if (slot && slot.Selected) return "Right";
        return "A";
    }

    static int Fail(string why)
    {
        Console.WriteLine("FAILED: " + why + " (scene " + SceneManager.GetActiveScene().name + ")");
        foreach (var e in EngineHost.Exceptions.Take(5)) Console.WriteLine(e);
        return 1;
    }

    static bool Settled(string[] keys)
    {
        var lobbies = SteamMatchmaking.LobbyList.RequestAsync().Result;
        return lobbies != null && lobbies.Any(l => keys.All(k => l.GetData(k) != ""));
    }

    // Both end day 1 with the next-day popup's button (B closes the news, Y opens the popup, A presses it); the
    // host advances the day once both are ready. The guest says so in the league chat (its field, then Enter), which
    // the host waits for and shows before it leaves (its process runs the broker).
    static int Day(NetworkHandler network, bool isHost)
    {
        if (!Until(() => Scene == "InGameScene")) return Fail("the league never started");
        if (!Until(() => Store.Global.Get<TodayData>(0).Time.Day == 2, () => { if (program.KeysTaken) Press("B", "Y", "A"); })) return Fail("the day never advanced");
        var time = Store.Global.Get<TodayData>(0).Time;
        Console.WriteLine(isHost ? $"day {time.Season}/{time.Day}" : $"day {time.Season}/{time.Day} as team {NetworkHandler.PlayerIndex}");
        if (isHost)
        {
            if (!Until(() => MultiLeagueHandler.Instance.Chat.Count > 0)) return Fail("no word from the guest");
            var chat = MultiLeagueHandler.Instance.Chat[0];
            Console.WriteLine($"chat from {chat.PlayerIndex}: {chat.Text}");
            var lines = UnityEngine.Object.FindObjectOfType<LeagueChat>().ChatTransform;
            if (Until(() => lines.childCount > 0)) Console.WriteLine("league chat: " + lines.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        }
        else
        {
            Press("LeagueChat.ChatInput=on day 2", "LeagueChat.OnEndEdit");
            Until(() => MultiLeagueHandler.Instance.Chat.Count > 0);
            Until(() => false, null, 2);
        }
        return 0;
    }

    // Runs frames (and the scene loads they ask for) until the condition holds; `every` runs once a second.
    static bool Until(Func<bool> condition, System.Action every = null, int seconds = 60)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        var next = DateTime.UtcNow;
        while (DateTime.UtcNow < end)
        {
            if (condition()) return true;
            if (every != null && DateTime.UtcNow >= next)
            {
                every();
                next = DateTime.UtcNow.AddSeconds(1);
            }
            if (playing && Scene == "MatchScene" && program.KeysTaken) program.Press(Key());
            // Online, outside a set, the start's frame waits on the other copy; the set's frames run back to back.
            program.Frame();
        }
        return condition();
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static LobbyHandler Lobby() => UnityEngine.Object.FindObjectOfType<LobbyHandler>();

    static void Press(params string[] keys)
    {
        foreach (var key in keys) program.Press(key);
    }
}
