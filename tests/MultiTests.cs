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
// that plays the engine's part for the scenes it passes through; Steam is the loopback stand-in.
public class MultiTests
{
    public static int Main(string[] args)
    {
        if (args.Length != 2) return 2;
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
        var done = host.WaitForExit(120000) & guest.WaitForExit(120000);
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

// One copy of the game: the host makes a room (1-v-1 or league) and starts when the guest is ready; the guest finds
// the room in the lobby list, joins and readies. A 1-v-1 plays its sets in the start's MatchScene (the offline
// scene, built by Program.Load) to the match's result on both; a league starts on day 1 in the game scene, both
// end the day and meet again on day 2.
static class MultiPeer
{
    static Config config;
    static Program program;
    static string[] keys;

    public static int Run(bool isHost, bool isLeague, string folder)
    {
        // The start's own setup (data, I18n, NetworkHandler, the ban/pick model); its scenes where it builds them.
        program = new Program(folder);
        config = program.Config;

        CommonStore.Data.TeamName = isHost ? "Host Team" : "Guest Team";
        CommonStore.Data.CoachName = SteamClient.Name;
        CommonStore.Data.IsInitProfile = true;
        CommonStore.Data.TeamLogo = new CustomLogoData(new byte[] { 137, 80, 78, 71 });
        if (!UnityEngine.Object.FindObjectOfType<SteamworksHandler>()) new GameObject("SteamworksHandler", typeof(SteamworksHandler));
        var network = NetworkHandler.Instance;

        if (isHost)
        {
            var panel = Make<NewGameHostPanel>();
            panel.Title.text = isLeague ? "league test" : "multi test";
            panel.SetSingleMatch(!isLeague);
            panel.Create();
            if (isLeague)
            {
                var room = Wait<LeagueLobby>("LeagueLobbyScene");
                if (!Until(() => network.NowLobby.MemberCount == 2 && room.AllReady())) return Fail("guest never ready");
                room.Teams.AddBot();
                room.Teams.AddBot();
                Until(() => room.Teams.TotalCount == 4 && room.Teams.Teams.Count == 4);
                room.Run();
                return Day(network, true);
            }
            var lobby = Wait<SingleMatchLobby>("SingleMatchLobbyScene");
            Until(() => network.NowLobby.GetData("AthleteType") != "");
            lobby.SetAthleteType("Equal");
            if (!Until(() => network.NowLobby.MemberCount == 2 && lobby.AllReady())) return Fail("guest never ready");
            lobby.Run();
        }
        else
        {
            EngineHost.BeginScene("RoomListScene");
            var list = Make<LobbyList>();
            LobbyRoom room = null;
            // The room is picked once the host's room scene has written its settings (as a player sees it).
            var settled = isLeague ? new[] { "Round", "BotID" } : new[] { "NeedWin", "ChampionUseType" };
            if (!Until(() => Settled(settled) && (room = FindRoom(list, isLeague ? "league test" : "multi test")) != null, () => list.Refresh(), 60)) return Fail("no room listed");
            room.Select();
            list.Join();
            if (isLeague)
            {
                Wait<LeagueLobby>("LeagueLobbyScene");
                if (!Until(() => network.NowLobby.GetData("PlayerCount") != "")) return Fail("room settings never came");
                UnityEngine.Object.FindObjectOfType<LeagueLobby>().ToggleReady();
                return Day(network, false);
            }
            var lobby = Wait<SingleMatchLobby>("SingleMatchLobbyScene");
            if (!Until(() => network.NowLobby.GetData("AthleteType") == "Equal")) return Fail("room settings never came");
            lobby.ToggleReady();
        }

        if (!Until(() => SceneManager.GetActiveScene().name == "MatchScene")) return Fail("the set never started");
        var match = Store.Global.Get<MatchSchedule>(0);
        Console.WriteLine($"match: {match.BlueTeam.LastPlayer} vs {match.RedTeam.LastPlayer}, need {match.NeedWin}");
        Console.WriteLine(isHost
            ? $"in set: MatchScene, flows {MatchFlowHandler.Instance.States.Count}"
            : $"in set: MatchScene as team {NetworkHandler.PlayerIndex}");
        // The set is played as offline, with the keys a player would press: Y on the line-up and swap screens, Right A
        // on the ban/pick turns. The host's flow ends once both copies have reported the final set's end.
        var handler = (MatchHandler)program.RootComponent;
        var state = MatchFlowHandler.Instance.States.FirstOrDefault();
        keys = new[] { "Right", "A", "Y" };
        // Coarser frames (1/15 s) for the set: its animations, banners and turn clocks take a quarter of the frames.
        EngineHost.FrameTime = 1f / 15;
        int Sets(string team) => (int)typeof(MatchHandler).GetField(team, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handler);
        if (!Until(() => (Sets("Team1Match") == match.NeedWin || Sets("Team2Match") == match.NeedWin) && (!isHost || state.IsEnd), null, 100))
            return Fail($"the set never ended (phase {handler.Phase}, sets {Sets("Team1Match")}-{Sets("Team2Match")})");
        keys = null;
        Console.WriteLine($"result: {Sets("Team1Match")}-{Sets("Team2Match")}" + (isHost ? $", flow {state.BlueMatch}-{state.RedMatch}" : "")
            + $" ({Time.frameCount} frames, {EngineHost.Exceptions.Count} exceptions)");
        foreach (var e in EngineHost.Exceptions.Take(3)) Console.WriteLine(e);
        // The host's Steam broker lives in its process: the guest is done first.
        if (!isHost) Until(() => false, null, 2);
        else Until(() => !network.IsConnected(1), null, 10);
        return 0;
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

    static LobbyRoom FindRoom(LobbyList list, string title)
    {
        return list.RoomList.GetComponentsInChildren<LobbyRoom>(true).FirstOrDefault(r => r.Title.text == title);
    }

    // Both end day 1 as InGameManager.NextDay does online; the host advances the day once both are ready. The
    // guest says so in the league chat, which the host waits for before it leaves (its process runs the broker).
    static int Day(NetworkHandler network, bool isHost)
    {
        if (!Until(() => SceneManager.GetActiveScene().name == "InGameScene")) return Fail("the league never started");
        network.SendToServer(new EndLeagueScenePacket { State = MultiLeagueState.Manage });
        if (!Until(() => Store.Global.Get<TodayData>(0).Time.Day == 2)) return Fail("the day never advanced");
        var time = Store.Global.Get<TodayData>(0).Time;
        Console.WriteLine(isHost ? $"day {time.Season}/{time.Day}" : $"day {time.Season}/{time.Day} as team {NetworkHandler.PlayerIndex}");
        if (isHost)
        {
            if (!Until(() => MultiLeagueHandler.Instance.Chat.Count > 0)) return Fail("no word from the guest");
            var chat = MultiLeagueHandler.Instance.Chat[0];
            Console.WriteLine($"chat from {chat.PlayerIndex}: {chat.Text}");
        }
        else
        {
            network.SendToServer(new ChatPacket { Text = "on day 2" });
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
            // The set's scene runs its frames back to back (its games are thousands of frames long).
            if (SceneManager.GetActiveScene().name == "MatchScene")
            {
                if (keys != null && program.KeysTaken) foreach (var k in keys) program.Press(k);
                program.Frame();
            }
            else
            {
                EngineHost.RunFrame();
                var scene = EngineHost.TakeSceneLoadRequest();
                if (scene != null) Load(scene);
                Thread.Sleep(1);
            }
        }
        return condition();
    }

    static T Wait<T>(string scene) where T : MonoBehaviour
    {
        Until(() => SceneManager.GetActiveScene().name == scene);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // The scenes' root objects, with the components the code looks up.
    static void Load(string scene)
    {
        if (scene == "MatchScene")
        {
            program.Load(scene);
            return;
        }
        EngineHost.BeginScene(scene);
        if (scene == "SingleMatchLobbyScene")
        {
            new GameObject("MatchFlowHandler", typeof(MatchFlowHandler));
            Make<SingleMatchLobby>();
        }
        else if (scene == "LeagueLobbyScene")
        {
            new GameObject("MatchFlowHandler", typeof(MatchFlowHandler));
            Make<LeagueLobby>();
        }

    }

    static readonly Dictionary<string, Type[]> fieldParts = new Dictionary<string, Type[]>
    {
        { "ReadyButton", new[] { typeof(UnityEngine.UI.Button), typeof(UIHover) } },
        { "StartButton", new[] { typeof(UnityEngine.UI.Button) } },
    };

    static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>
    {
        { "InfoChatPrefab", new[] { typeof(I18nLabel), typeof(LobbyChat) } },
        { "SayChatPrefab", new[] { typeof(UnityEngine.UI.Text), typeof(LobbyChat) } },
        { "RoomSlot", new[] { typeof(LobbyRoom), typeof(UIHover) } },
        { "SelectedInfoSlot", new[] { typeof(LobbyRoomInfo) } },
        { "TeamInfoPrefab", new[] { typeof(LobbyTeamInfo) } },
        { "EmptyPrefab", new[] { typeof(LobbyTeamInfo) } },
    };

    // The lobby's colours (decoration: any colour will do).
    static Syvovan.UI.UILayoutConfig Layout()
    {
        var layout = ScriptableObject.CreateInstance<Syvovan.UI.UILayoutConfig>();
        foreach (var key in new[] { "LightGrey", "MainSelectedYellow", "White", "Property", "DarkGrey", "Disabled", "Header", "WarnRed", "RankWin", "Transparent" })
        {
            layout.Colors.Add(new Syvovan.UI.UILayoutConfig.ColorEntry { Key = key, Value = Color.white });
        }
        return layout;
    }

    // Components that the code looks up beside another one.
    static readonly Dictionary<Type, Type> companions = new Dictionary<Type, Type>
    {
        { typeof(UIHover), typeof(Syvovan.UI.UIElement) },
        { typeof(InputHandler), typeof(UnityEngine.InputSystem.PlayerInput) },
    };

    static T Make<T>() where T : Component
    {
        return (T)Make(typeof(T).Name, new[] { typeof(T) }, 3, true, new List<Component>());
    }

    // A placeholder object holding the components, their object fields filled the same way (assets from data/);
    // prefabs and popups stay inactive, as prefab assets are not in the scene and popups are closed.
    static Component Make(string name, Type[] types, int depth, bool active, List<Component> outer)
    {
        var obj = new GameObject(name);
        obj.SetActive(false);
        obj.AddComponent<RectTransform>();
        var components = types.Select(t => obj.AddComponent(t)).ToList();
        foreach (var type in types.Where(companions.ContainsKey).ToList())
        {
            obj.AddComponent(companions[type]);
        }
        outer = outer.Concat(components).ToList();
        foreach (var component in components)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(component);
                if (value != null && !(value is UnityEngine.Object o && o == null)) continue;
                var type = field.FieldType;
                var enclosing = outer.FirstOrDefault(c => type.IsInstanceOfType(c));
                if (enclosing != null && typeof(Component).IsAssignableFrom(type)) field.SetValue(component, enclosing);
                else if (type == typeof(Config)) field.SetValue(component, config);
                else if (type == typeof(HairConfig)) field.SetValue(component, config.Hair);
                else if (type == typeof(TeamLogoConfig)) field.SetValue(component, config.TeamLogo);
                else if (depth == 0) continue;
                else if (type == typeof(GameObject) && prefabs.TryGetValue(field.Name, out var parts))
                    field.SetValue(component, Make(field.Name, parts, depth - 1, false, outer).gameObject);
                else if (type == typeof(GameObject))
                    field.SetValue(component, Make(field.Name, fieldParts.TryGetValue(field.Name, out var inside) ? inside : new Type[0], depth - 1, true, outer).gameObject);
                else if (type == typeof(Syvovan.UI.UILayoutConfig)) field.SetValue(component, Layout());
                else if (type == typeof(Transform)) field.SetValue(component, Make(field.Name, new Type[0], 0, true, outer).transform);
                else if (typeof(ScriptableObject).IsAssignableFrom(type)) field.SetValue(component, ScriptableObject.CreateInstance(type));
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                    field.SetValue(component, Make(field.Name, new[] { type }, depth - 1, !type.Name.EndsWith("Popup"), outer));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
            }
        }
        obj.SetActive(active);
        return components.FirstOrDefault() ?? obj.transform;
    }
}
