using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Multiplayer between two copies of the game: each copy is its own process (`dotnet Tests.dll match-host DIR` ...)
// that plays the engine's part for the scenes it passes through; Steam is the loopback stand-in. Each copy waits on
// what it needs from the other, not on time.
public class MultiTests
{
    public static int Main(string[] args)
    {
        if (args.Length != 2) return 2;
        // `worlds-final DIR`: a career saved on the day of its Worlds final (SeasonEndTests.WorldsFinal).
        if (args[0] == "worlds-final") return SeasonEndTests.WorldsFinal(args[1]) == null ? 1 : 0;
        var role = args[0].Split('-');
        return MultiPeer.Run(role[0], role[1] == "host", args[1]);
    }

    [Fact]
    public void HostAndGuestGoThroughALobbyIntoASet()
    {
        var (host, guest) = Play(NewFolder(), "match");
        // The host sees its controls and the draft's level, the guest the rows that show them.
        Assert.Contains("host alone sees: Bo3Button, AthleteLevelLabel\n", host);
        Assert.Contains("SingleMatchLobby.Run is not interactable\n", host);
        Assert.Contains("LobbyTeamInfo.AddBot is not interactable\n", host);
        Assert.Contains("guest sees: GuestWinCondition, GuestAthleteLevelLabel\n", guest);
        Assert.Contains("UsingChampPopup.Open is not interactable\n", guest);
        Assert.Contains("in set: MatchScene", host);
        Assert.Contains("in set: MatchScene as team 1", guest);
        // Both copies end on the same sets won (host's team first), the host's flow with them, and nothing threw.
        var result = System.Text.RegularExpressions.Regex.Match(host, @"result: (\d)-(\d), flow (\d)-(\d) \(\d+ frames, 0 exceptions\)");
        Assert.True(result.Success, host);
        Assert.Equal(result.Groups[1].Value + "-" + result.Groups[2].Value, result.Groups[3].Value + "-" + result.Groups[4].Value);
        Assert.Equal("2", new[] { result.Groups[1].Value, result.Groups[2].Value }.Max());
        Assert.Matches(@"result: " + result.Groups[1].Value + "-" + result.Groups[2].Value + @" \(\d+ frames, 0 exceptions\)", guest);
        // Back in the room the guest readies again; the host kicks it, it goes back to the title, and the host's
        // room takes its leave.
        Assert.Contains("kicked: TitleScene", guest);
        Assert.Contains("the guest left the room", host);
        Assert.DoesNotContain("LobbyTeamContainer", host);
    }

    [Fact]
    public void LeagueStartsOnTheHostsSettingsAndItsHumansPlayTheirMatchDayTogether()
    {
        var dir = NewFolder();
        var (host, guest) = Play(dir, "league");
        Assert.Contains("lobby chat: GuestCoach : ready soon", host);
        // The settings window's choices reach the guest's window (the room's playoff in its language) and the started
        // league (the host's save).
        Assert.Contains("settings shown: multiplayer.league.desc.no_new_champion, multiplayer.league.detail.no_expand, league.semi_pro, "
            + "game_plus.intensity.strong.title, 1000, game_plus.term.often.title, playoff On", guest);
        Assert.Contains("league: 2 vs 2, round 4, gold 1000/1000, level 2, expand False, new champions False/Classic, intensity Strong, term Often, unnamed 0", host);
        Assert.Contains("rows unnamed: 0", host);
        Assert.Contains("LeagueDetail.Open is not interactable", host);
        Assert.Contains("day 2021/1 as team 1, gold 1000, 0 exceptions", guest);
        // Four cycles of three rounds: two matches on each league day, each a match of its own.
        Assert.Contains("schedule: 7:2 8:2 9:2 10:2 11:2 12:2 19:2 20:2 21:2 22:2 23:2 24:2, 24 matches", host);
        // Days 7 and 8: the host and the guest each play a bot (the host's flows ask for both bots' bans at once), and
        // day 9 comes on both with nothing thrown.
        Assert.Contains("day 9 (0 exceptions)", host);
        Assert.Contains("day 9 (0 exceptions)", guest);

        // The saved league hosted again: the guest takes the last team, which meets the host's on day 10.
        (host, guest) = Play(dir, "saved");
        Assert.Contains("chat from 3: on day 9", host);
        Assert.Contains("league chat: GuestCoach: on day 9", host);
        Assert.Contains("in set: MatchScene, flows 2", host);
        Assert.Contains("in set: MatchScene as team 3", guest);
        var result = System.Text.RegularExpressions.Regex.Match(host, @"day 2021/11, day 10: 3 v 0 (\d-\d)");
        Assert.True(result.Success, host);
        Assert.Contains("day 2021/11 as team 3, day 10: 3 v 0 " + result.Groups[1].Value, guest);
        Assert.Matches(@"bots 1,2: trained (\d+)/\1, news answered [1-9]\d*, left 0", host);
        // The host's single-player career (made before it hosted) keeps its autosave, which the title's Load opens.
        Assert.Contains("autosave kept: True, loaded recent.tfm: Solo Team", host);
    }

    static string NewFolder() => Path.Combine(Path.GetTempPath(), "multitest-" + Guid.NewGuid().ToString("N"));

    static (string, string) Play(string dir, string mode)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var copies = new[] { Spawn(mode + "-host", dir, "host", port, 7001, "HostCoach"), Spawn(mode + "-guest", dir, "guest", port, 7002, "GuestCoach") };
        var outputs = copies.Select(c => (c.StandardOutput.ReadToEndAsync(), c.StandardError.ReadToEndAsync())).ToArray();
        // A copy that fails leaves the other waiting on it: that one is stopped too. A pair that hangs is stopped
        // after 20 minutes.
        var end = DateTime.UtcNow.AddMinutes(20);
        while (copies.Any(c => !c.HasExited) && !copies.Any(c => c.HasExited && c.ExitCode != 0) && DateTime.UtcNow < end) Thread.Sleep(100);
        foreach (var c in copies.Where(c => !c.HasExited)) c.Kill();
        foreach (var c in copies) c.WaitForExit();
        var log = "host:\n" + outputs[0].Item1.Result + outputs[0].Item2.Result + "\nguest:\n" + outputs[1].Item1.Result + outputs[1].Item2.Result;
        Assert.True(copies.All(c => c.ExitCode == 0), log);
        return (outputs[0].Item1.Result, outputs[1].Item1.Result);
    }

    static Process Spawn(string role, string dir, string save, int port, ulong id, string name)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{typeof(MultiTests).Assembly.Location}\" {role} \"{Path.Combine(dir, save)}\"")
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
// in MatchScene to the match's result on both, and back in the room the host kicks the guest. A league room takes
// the host's settings and starts on day 1, and both play to day 9 (each against a bot on days 7 and 8); hosted again
// from its save, the guest takes another team and both play the days up to their match and the match itself; the
// host's single-player career in its folder keeps its autosave.
static class MultiPeer
{
    static Program program;
    static NetworkHandler network;
    static int quiet, presses, logged;
    static bool together;
    static byte[] career;

    public static int Run(string mode, bool isHost, string folder)
    {
        var sink = UnityEngine.Debug.Sink;
        UnityEngine.Debug.Sink = (type, text) =>
        {
            if (type == LogType.Exception) Interlocked.Increment(ref logged);
            sink(type, text);
        };
        Start(folder);
        // The saved league's host has a single-player career in its folder (the title's New Game), and starts again.
        if (mode == "saved" && isHost)
        {
            Press("Down", "A", "NewGamePanel.TeamName=Solo Team", "NewGamePanel.CoachName=Solo", "Y");
            Until("the career", () => Scene == "InGameScene");
            career = File.ReadAllBytes(Path.Combine(folder, Store.AutoSlot));
            Start(folder);
        }
        network = NetworkHandler.Instance;
        Press("MultiplayerButtons.Open", "ProfilePanel.Open", "ProfilePanel.TeamName=" + (isHost ? "Host Team" : "Guest Team"),
            "ProfilePanel.CoachName=" + SteamClient.Name, "Y", "MultiplayerButtons.OpenLobbyList");
        Until("the lobby list", () => Scene == "RoomListScene");
        if (mode == "saved") return Saved(isHost);
        var isLeague = mode == "league";
        var lobby = isLeague ? "LeagueLobby" : "SingleMatchLobby";

        if (isHost)
        {
            Press("NewGameHostPanel.Open", "NewGameHostPanel.Title=" + (isLeague ? "league test" : "multi test"), "NewGameHostPanel.SetSingleMatch=" + !isLeague, "Y");
            Until("the room", () => Scene == lobby + "Scene");
            // Two a side. The league's settings: four rounds, and the settings window's rows (a gamepad's way through
            // its choices from the first, the start gold typed): no new champions, no expansion, the second league
            // level, strong and often patches; Y closes the window.
            if (!isLeague)
            {
                Until("the room's settings", () => network.NowLobby.GetData("AthleteType") == "Draft");
                Console.WriteLine("host alone sees: " + Shown());
                // Alone, its start button cannot be pressed, so the word is refused, as is the add-bot row's (a league
                // room's); the first arrow selects the room's first control (best of three), the next one best of five.
                Press("SingleMatchLobby.Run", "LobbyTeamInfo.AddBot", "Right", "Right", "A");
                Until("the keys taken", () => program.KeysTaken);
                var after = $"{Scene}, can leave {Lobby().CloseButton.interactable}, need {network.NowLobby.GetData("NeedWin")}";
                Console.WriteLine("host alone after Run: " + after);
                // A room started alone would wait for a guest forever, and a row's word that threw is a fault: the pair
                // stops here.
                if (after != "SingleMatchLobbyScene, can leave True, need 3" || EngineHost.Exceptions.Count > 0) return 1;
                Press("SingleMatchLobby.SetWinCondition=2", "SingleMatchLobby.SetPlayerCount=2");
            }
            else
                Press("LeagueLobby.SetPlayerCount=2", "LeagueLobby.RightRound", "LeagueDetail.Open", "Left", "A", "Down", "Down", "Down", "A", "Down", "Down", "Down", "A",
                    "Down", "Down", "Down", "A", "DetailStartGoldOption.Text=1000", "DetailStartGoldOption.OnEndInput", "Down", "Down", "Down", "Down", "Down", "A", "Y");
            Until("the guest ready", () => network.NowLobby.MemberCount == 2 && Lobby().AllReady());
            if (!isLeague) Press("SingleMatchLobby.Run");
            else return League();
        }
        else
        {
            // The room is picked once the host's room scene has written its settings (as a player sees it).
            Join(isLeague ? new[] { "Round", "BotID" } : new[] { "NeedWin", "ChampionUseType" });
            Until("the room's settings", () => Scene == lobby + "Scene" && (isLeague ? network.NowLobby.GetData("PlayerCount") != "" : network.NowLobby.GetData("AthleteType") == "Draft"));
            if (isLeague)
            {
                // The host's settings once it has closed its window, in the guest's own window.
                Until("the host's settings", () => network.NowLobby.GetData("PlusData").Contains("\"Term\":2"));
                Press("LeagueDetail.Open");
                Until("the settings shown", () => UnityEngine.Object.FindObjectOfType<DetailTermOption>()?.Guest.GetComponent<I18nLabel>().Key.StartsWith("game_plus") ?? false);
                var shown = new[] { typeof(DetailChampionOption), typeof(DetailExpandOption), typeof(DetailGetOption), typeof(DetailIntensityOption), typeof(DetailStartGoldOption), typeof(DetailTermOption) }
                    .Select(t => ((LeagueDetailOptions)UnityEngine.Object.FindObjectOfType(t)).Guest.GetComponent<UnityEngine.UI.Text>())
                    .Select(text => text is I18nLabel label ? label.Key : text.text).ToArray();
                // The league level and the start gold are plain texts: the level is named here by its key.
                shown[2] = new[] { "league.amateur", "league.semi_pro", "league.pro2", "league.pro" }.First(k => I18n.Info.Table.Get(k) == shown[2]);
                Console.WriteLine("settings shown: " + string.Join(", ", shown) + ", playoff " + ((LeagueLobby)Lobby()).GuestPlayoff.text);
                Press("Y", "LobbyChatInput.text=ready soon", "LobbyChatInput.OnEndEdit");
            }
            else
            {
                Until("the guest's rows", () => !((SingleMatchLobby)Lobby()).GuestAthleteEqualInfo.activeSelf);
                Console.WriteLine("guest sees: " + Shown());
                Press("UsingChampPopup.Open"); // the pool's button shows for a custom pool only
            }
            Press(lobby + ".ToggleReady");
            if (isLeague)
            {
                Until("the league", () => Scene == "InGameScene");
                Console.WriteLine($"day {Today.Time.Season}/{Today.Time.Day} as team {NetworkHandler.PlayerIndex}, gold {Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold}, {EngineHost.Exceptions.Count + logged} exceptions");
                return Days(false);
            }
        }

        // The draft (the room's default): each side picks the first six athletes shown (a click on the first, then
        // Right A), and readies (Right A: the ready button after the athletes).
        Until("the draft", () => Scene == "SingleMatchDraftScene");
        Press("DraftSelectSlot.Select", "Right", "A", "Right", "A", "Right", "A", "Right", "A", "Right", "A", "Right", "A");
        Until("the set", () => Scene == "MatchScene");
        var match = Store.Global.Get<MatchSchedule>(0);
        Console.WriteLine($"match: {match.BlueTeam.LastPlayer} vs {match.RedTeam.LastPlayer}, need {match.NeedWin}");
        InSet(isHost);
        // The set is played with the keys a player would press (Key). The host's flow ends once both copies have
        // reported the final set's end.
        // The match scene's handler (the guest may load the scene more than once: the last one plays).
        var handler = (MatchHandler)program.RootComponent;
        var state = MatchFlowHandler.Instance.States.FirstOrDefault();
        int Sets(string team) => (int)typeof(MatchHandler).GetField(team, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handler = program.RootComponent as MatchHandler ?? handler);
        Until("the match's end", () => (Sets("Team1Match") == match.NeedWin || Sets("Team2Match") == match.NeedWin) && (!isHost || state.IsEnd), Act);
        Console.WriteLine($"result: {Sets("Team1Match")}-{Sets("Team2Match")}" + (isHost ? $", flow {state.BlueMatch}-{state.RedMatch}" : "")
            + $" ({Time.frameCount} frames, {EngineHost.Exceptions.Count} exceptions)");
        foreach (var e in EngineHost.Exceptions.Take(3)) Console.WriteLine(e);
        // Both are back in the room; the guest readies for another match, and the host kicks it instead.
        Until("the room again", () => Scene == lobby + "Scene");
        if (isHost)
        {
            Until("the guest ready again", () => network.NowLobby.MemberCount == 2 && Lobby().AllReady());
            Press("LobbyChatInput.text=/kick 7002", "LobbyChatInput.OnEndEdit");
            // The host's process runs the Steam broker: it is the last to go.
            Until("the guest gone", () => network.NowLobby.MemberCount == 1);
            Console.WriteLine("the guest left the room");
        }
        else
        {
            Press(lobby + ".ToggleReady");
            Until("the title", () => Scene == "TitleScene");
            Console.WriteLine("kicked: " + Scene);
        }
        return 0;
    }

    // The guest finds the room in the list once the host's room scene has written these settings, and joins.
    static void Join(string[] settled)
    {
        var listed = false;
        Until("the room listed", () => listed && UnityEngine.Object.FindObjectOfType<LobbyRoom>(), () =>
        {
            listed = SteamMatchmaking.LobbyList.RequestAsync().Result?.Any(l => settled.All(k => l.GetData(k) != "")) ?? false;
            Press("LobbyList.Refresh");
        });
        Press("LobbyRoom.Select", "LobbyList.Join");
    }

    // The league host, once the guest is ready: fills the room with bots (each named), keeps two and starts; the
    // league starts on day 1 with the room's and the window's settings and its schedule.
    static int League()
    {
        var said = Lobby().Chat.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).FirstOrDefault(t => t.Contains(" : "));
        Console.WriteLine("lobby chat: " + said);
        // Eight bots (their logos drawn the same each run: seeded), each named, the guest's copy taking each whole:
        // the add-bot row's word (the row it selects), then A on it; six go again, which leaves four teams.
        var rows = ((LeagueLobby)Lobby()).Teams.Teams;
        UnityEngine.Random.InitState(4);
        Press(new[] { "LobbyTeamInfo.AddBot" }.Concat(Enumerable.Repeat("A", 7)).ToArray());
        Until("ten teams", () => rows.Count == 10 || EngineHost.Exceptions.Count > 0);
        if (rows.Count != 10) return 1;
        Console.WriteLine("rows unnamed: " + rows.Count(r => r.GetComponent<LobbyTeamInfo>().TeamNameValue == ""));
        Press(Enumerable.Range(3, 6).Select(b => "LobbyTeamContainer.RemoveBot=" + b).ToArray());
        Until("four teams", () => rows.Count == 4);
        Press("LeagueLobby.Run", "LeagueDetail.Open");
        Until("the league", () => Scene == "InGameScene");
        var league = Store.Global.Get<MultiplayData>(0).League;
        var plus = Store.Global.Get<GamePlusData>(0);
        Console.WriteLine($"league: {Today.PlayerCount} vs {Today.PlayerCount}, round {league.Round}, gold {league.StartGold}/{Today.Gold}, level {Store.Global.Get<LeagueInfo>(0).Level}, "
            + $"expand {league.IsExpand}, new champions {league.AddNewChampion}/{plus.Champion}, intensity {plus.Intensity}, term {plus.Term}, unnamed {Store.Global.GetAll<TeamInfo>().Count(t => t.Name == "")}");
        var schedule = Store.Global.GetAll<MatchSchedule>();
        Console.WriteLine("schedule: " + string.Join(" ", schedule.GroupBy(s => s.Date.Day).OrderBy(d => d.Key).Select(d => $"{d.Key}:{d.Count()}"))
            + $", {schedule.Distinct().Count()} matches");
        if (Days(true) != 0) return 1;
        Until("the guest gone", () => !network.IsConnected(1));
        return 0;
    }

    // Both end the days to the first league day, on which each plays a bot: the host bans first once the guest has
    // (the host's flows then ask for the two bots' bans at once). Both play on through day 8's matches to day 9;
    // from the match day on nothing throws, nor is logged as thrown (a search's exception is logged). A copy that
    // sees one stops: a flow that throws stops its match, and the day would not come.
    static int Days(bool isHost)
    {
        var before = EngineHost.Exceptions.Count + logged;
        int Thrown() => EngineHost.Exceptions.Count + logged - before;
        together = isHost;
        Until("the match day", () => Scene == "MatchScene", Act);
        InSet(isHost);
        foreach (var day in new[] { 8, 9 })
        {
            Until("day " + day, () => Scene == "InGameScene" && Today.Time.Day == day || Thrown() > 0, Act);
            Console.WriteLine($"day {Today.Time.Day} ({Thrown()} exceptions)");
            if (Thrown() > 0) return 1;
        }
        return 0;
    }

    // The saved league hosted again (the host's newest save, on day 9); the guest joins and asks for the last team.
    // Both end the days up to the one on which they meet (day 10; on day 9 each plays a bot), and play that match.
    static int Saved(bool isHost)
    {
        if (isHost)
        {
            Press("LoadGameHostPanel.Open", "LoadGameHostPanel.Title=saved", "LoadGameHostPanel.Create", "LoadMultiGameUI.Open", "LoadMultiGameSlot.Click");
            Until("the guest on team 3, ready", () => Scene == "LeagueLobbyScene" && Lobby().AllReady() && ((LeagueLobby)Lobby()).Teams.GetMatching(3) == 7002);
            Press("LeagueLobby.Run");
        }
        else
        {
            Join(new[] { "Matching", "Round" });
            Until("the room", () => Scene == "LeagueLobbyScene" && Store.Global.Count<TeamInfo>() == 4);
            Press("TeamSelectPopup.Open", "TeamSelectSlot.ChangeTeam", "Right", "A", "Right", "A", "Right", "A");
            Until("team 3", () => network.NowLobby.GetData("Matching").Contains("\"3\":7002"));
            Press("TeamSelectPopup.Close", "LeagueLobby.ToggleReady");
        }
        Until("the league", () => Scene == "InGameScene");
        // The guest says a line in the league chat (its field, then Enter; Enter on the empty field leaves it), which
        // the host shows.
        if (!isHost) Press("LeagueChat.ChatInput=on day 9", "LeagueChat.OnEndEdit", "LeagueChat.OnEndEdit");
        Until("the match day", () => Scene == "MatchScene", Act);
        InSet(isHost);
        Until("the day after", () => Scene == "InGameScene" && Today.Time.Day == 11, Act);
        var match = Store.Global.QuerySingle<MatchSchedule>(s => s.Date.Day == 10 && s.RedTeam.ID == 0);
        var day = $"day {Today.Time.Season}/{Today.Time.Day}" + (isHost ? "" : $" as team {NetworkHandler.PlayerIndex}");
        Console.WriteLine($"{day}, day 10: {match.BlueTeam.ID} v {match.RedTeam.ID} {match.BlueScore}-{match.RedScore}");
        if (isHost)
        {
            var chat = MultiLeagueHandler.Instance.Chat.First();
            Console.WriteLine($"chat from {chat.PlayerIndex}: {chat.Text}");
            var lines = UnityEngine.Object.FindObjectOfType<LeagueChat>().ChatTransform;
            Until("the league chat shown", () => lines.childCount > 0);
            Console.WriteLine("league chat: " + lines.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
            // The bots (the teams with no player) have managed each day: their athletes' points put on, their news answered.
            var bots = Store.Global.Query<TeamInfo>(t => t.LastPlayer == null);
            var news = bots.SelectMany(b => Store.Global.Get<TodayData>(b.ID).NewsAll).Where(n => n.Date.Day < Today.Time.Day).ToList();
            Console.WriteLine($"bots {string.Join(",", bots.Select(b => b.ID))}: trained {bots.SelectMany(b => b.Athletes).Count(a => a.Training.Count > 0)}/{bots.Sum(b => b.Athletes.Count)}, "
                + $"news answered {news.Count(n => n is SponserNews or RosterNews or ContractNews && !n.NeedConfirm)}, left {news.Count(n => n.NeedConfirm)}");
            Until("the guest gone", () => !network.IsConnected(3));
            // The single-player autosave is still the career's, and after a restart the title's Load opens it (the
            // second save listed, after the career's own slot).
            var kept = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, Store.AutoSlot)).SequenceEqual(career);
            Start(Application.persistentDataPath);
            Press("Down", "Down", "Down", "A", "Down", "A");
            Until("the autosave", () => Scene == "InGameScene");
            Console.WriteLine($"autosave kept: {kept}, loaded {Store.Global.File}: {Store.Global.Get<TeamInfo>(0).NameKey}");
        }
        return 0;
    }

    // The game started (again) on the folder: the title.
    static void Start(string folder)
    {
        EngineHost.Reset();
        program = new Program(folder);
        if (!UnityEngine.Object.FindObjectOfType<SteamworksHandler>()) new GameObject("SteamworksHandler", typeof(GogGalaxyManager), typeof(SteamworksHandler));
        program.Load("TitleScene");
    }

    static void InSet(bool isHost)
    {
        Console.WriteLine(isHost ? $"in set: MatchScene, flows {MatchFlowHandler.Instance.States.Count}" : $"in set: MatchScene as team {NetworkHandler.PlayerIndex}");
        // Coarser frames (1/15 s) for the set: its animations, banners and turn clocks take a quarter of the frames.
        EngineHost.FrameTime = 1f / 15;
    }

    // A player's next keys: in a set, Key; on the home screen, those of the window shown, once it has shown.
    static void Act()
    {
        if (Scene == "MatchScene")
        {
            // The host's first ban waits for the guest's (the other match's first ban).
            if (together && ((MatchHandler)program.RootComponent).Phase == MatchPhase.BanPick)
            {
                var own = MatchFlowHandler.Instance.GetStateByTeam(NetworkHandler.PlayerIndex);
                var other = MatchFlowHandler.Instance.States.Find(s => s != own);
                if (other.BanpickOrder == 0) return;
                together = false;
            }
            program.Press(Key());
            return;
        }
        if (quiet < 30 || Scene != "InGameScene") return;
        var top = Syvovan.UI.FocusStack.Top;
        // A news: a sponsor's offer is taken and confirmed, other news (and a sponsor's once taken) confirmed if they
        // ask and closed;
        // the next-day popup's button; else Y, which shows the news left or the next-day popup.
        if (top && top.TryGetComponent<Ver2.NewsPanel>(out var panel))
            Press(panel.GetComponentInChildren<Ver2.SponserNewsContents>()?.Confirm.activeSelf ?? false ? new[] { "Right", "A", "Menu" } : new[] { "Menu", "B" });
        else Press(top && top.name == "NextPopup" ? "A" : "Y");
    }

    // Ban/pick: Right past the champions already banned or picked, A on a free one (on the other side's turn the
    // panel takes no input); elsewhere Y and A, which ready the line-up and swap screens, answer in the locker room
    // and close the results.
    static string Key()
    {
        if (((MatchHandler)program.RootComponent).Phase != MatchPhase.BanPick) return presses++ % 2 == 0 ? "Y" : "A";
        var selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        var slot = selected ? selected.GetComponent<BanPickSlot>() : null;
        if (slot && slot.Selected) return "Right";
        return "A";
    }

    // Runs frames (and the scene loads they ask for) until the condition holds; `every` runs whenever the keys typed
    // before have been taken.
    static void Until(string what, Func<bool> condition, System.Action every = null)
    {
        Console.WriteLine("wait: " + what);
        while (!condition())
        {
            quiet = program.KeysTaken ? quiet + 1 : 0;
            if (every != null && program.KeysTaken)
            {
                every();
                if (!program.KeysTaken) quiet = 0;
            }
            // Online, outside a set, the start's frame waits on the other copy; the set's frames run back to back.
            program.Frame();
        }
    }

    static TodayData Today => Store.Global.Get<TodayData>(0);

    static string Scene => SceneManager.GetActiveScene().name;

    static LobbyHandler Lobby() => UnityEngine.Object.FindObjectOfType<LobbyHandler>();

    // The 1-v-1 room's host controls, the draft's level and the equal athletes' attack, and the guest's rows of them,
    // that are shown.
    static string Shown()
    {
        var l = (SingleMatchLobby)Lobby();
        return string.Join(", ", new Component[] { l.Bo3Button, l.AthleteLevelLabel, l.AttackField, l.GuestWinCondition, l.GuestAthleteLevelLabel, l.GuestAthleteAttack }
            .Where(c => c.gameObject.activeInHierarchy).Select(c => c.name));
    }

    static void Press(params string[] keys)
    {
        foreach (var key in keys) program.Press(key);
    }
}
