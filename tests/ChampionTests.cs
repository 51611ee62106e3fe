using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The champions the code is written for, on the shipped data: a batch of games over all of them,
/// played and shown as the match screen shows them, reaches every effect, state, entity and view of
/// their kits; a multiplayer room can leave one of them out of its pool.
/// </summary>
[Collection("Engine")]
public class ChampionTests : ProgramTest
{
    readonly string[] steam = { "STEAM_BROKER_PORT", "STEAM_ID", "STEAM_DATA_DIR" };
    readonly Dictionary<string, string> steamWas = new Dictionary<string, string>();

    public override void Dispose()
    {
        if (Steamworks.SteamClient.IsValid) Steamworks.SteamClient.Shutdown();
        foreach (var (name, value) in steamWas) Environment.SetEnvironmentVariable(name, value);
        Debug.Sink = (type, text) => Console.WriteLine(text);
        EngineHost.FrameTime = 1f / 60;
        base.Dispose();
    }

    /// <summary>The match screen's handler without its panels (the overlays count enemy ults on it).</summary>
    class ViewOnlyHandler : MatchHandler
    {
        public override void HandleFrame(int frame) { }
        public override void EndMatch() { }
    }

    /// <summary>Notes each frame the states of every unit, and the actions they run.</summary>
    class Probe : State
    {
        public readonly HashSet<Type> States = new HashSet<Type>();
        public readonly HashSet<Action> Actions = new HashSet<Action>();
        public override bool IsPermanent => true;
        public override bool RunOnDead => true;

        public override void Run(Targetable c)
        {
            foreach (var unit in c.Game.GetAllLiveEntity<Targetable>())
                foreach (var state in unit.FindAllState<State>())
                {
                    States.Add(state.GetType());
                    if (state is ActionState action) Actions.Add(action.Action);
                }
        }
    }

    /// <summary>The effect classes in an asset and the assets it holds (on-hit lists, nested actions...).</summary>
    static void EffectsIn(object asset, HashSet<Type> found, HashSet<object> seen)
    {
        if (asset == null || asset is string || asset.GetType().IsValueType || !seen.Add(asset)) return;
        if (asset is ActionEffect) found.Add(asset.GetType());
        if (asset is System.Collections.IEnumerable list)
            foreach (var item in list) EffectsIn(item, found, seen);
        else if (asset is ActionBase || asset is ActionEffect || asset.GetType().IsDefined(typeof(SerializableAttribute)))
            foreach (var f in asset.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) EffectsIn(f.GetValue(asset), found, seen);
    }

    [Fact]
    public void GamesOverAllChampionsPlayEveryEffectStateEntityAndView()
    {
        var program = new Program(folder);
        var config = program.Config;
        var errors = new List<string>();
        Debug.Sink = (type, text) => { if (type != LogType.Log) errors.Add(text); };
        Store.Global = new Store(config);
        Store.Global.Add(new ChampionPatch());
        // The match screen's objects that the views look up: the overlays' canvas, the canvas, the camera.
        new GameObject("ChampionInfoUI") { tag = "ChampionInfoUI" };
        new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)) { tag = "Canvas" };
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var handler = new GameObject("MatchHandler");
        handler.SetActive(false);
        var view = new GameObject("GameView").AddComponent<GameView>();
        view.Config = config;
        view.Handler = handler.AddComponent<ViewOnlyHandler>();
        EngineHost.FrameTime = 1f / config.Game.Setting.FramePerSecond;

        var games = new[]
        {
            "Berserker,Werewolf,Jiangshi,Shadowmancer,Knight,Archer,Bard,Swordman",
            "DarkMage,Necromancer,Exorcist,LightningMage,ShieldBearer,IceMage,Gunner,Ninja",
            "Pyromancer,Pythoness,Chef,Dancer,Vampire,Ogre,Ghost,Clown",
            "Taoist,Priest,Sniper,Fighter,Monk,Swordman,Knight,Bard",
        }.Select(g => g.Split(',')).ToList();
        Assert.Equal(config.Game.Champions.Select(c => c.Name).OrderBy(n => n), games.SelectMany(g => g).Distinct().OrderBy(n => n));

        var probe = new Probe();
        var entities = new HashSet<Type>();
        var views = new HashSet<Type>();
        var kills = new List<KillEvent>();
        for (int g = 0; g < games.Count; g++)
        {
            var game = new Game(4, 1, 2, config.Game, null, null, new RandomWrapper(1 + g), true, new GameRule(), default, default);
            for (int i = 0; i < 8; i++)
            {
                var athlete = new Athlete(false, new AthleteStat { Attack = ExpValue.ByStatValue(20), Defence = ExpValue.ByStatValue(20), Exp = new List<ChampionExp>() })
                    { Name = "a" + i, Look = new AthleteLooks(), Result = new PlayerResult(), Properties = new List<AthleteProperty>() };
                Store.Global.Add(athlete);
                var id = game.AddChampion(games[g][i], i < 4 ? TeamType.Blue : TeamType.Red, athlete, false);
                if (i == 0) game.GetEntity<Champion>(id).AddState(probe);
            }
            // As the match screen plays a set: GameView.Run takes the frames from GameRunner.RunGame.
            view.Init(game);
            view.Subscribe<KillEvent>(kills.Add);
            view.IsPlay = true;
            view.Run();
            for (int frame = 0; frame < 5000 && !(game.IsEnd && view.NowFrame >= game.Frame); frame++)
            {
                EngineHost.RunFrame();
                foreach (var o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour), false))
                {
                    views.Add(o.GetType());
                    if (o is GunnerView gunner) views.UnionWith(gunner.Frames.Select(f => f.GetType()));
                }
            }
            Assert.True(game.IsEnd && view.NowFrame >= game.Frame);
            EngineHost.RunFrames(30);
            entities.UnionWith(game.All.Select(e => e.GetType()));
            view.ResetAll();
        }

        var classes = typeof(Config).Assembly.GetTypes().Where(t => !t.IsAbstract).ToList();
        var effects = new HashSet<Type>();
        var seen = new HashSet<object>();
        foreach (var action in probe.Actions) EffectsIn(action, effects, seen);
        foreach (var champion in config.Game.Champions) EffectsIn(champion.Passive, effects, seen);
        // Every effect class is in a kit and in play.
        Assert.DoesNotContain(classes, t => t.IsSubclassOf(typeof(ActionEffect)) && !effects.Contains(t));
        // Every state but those no effect makes: the locker room's and an athlete property's, and two
        // classes that nothing creates (README, known limits).
        var notKits = new[] { typeof(PickBonusState), typeof(StatBonusState), typeof(ThornState), typeof(ForceMoveState), typeof(RandomState), typeof(State) };
        Assert.DoesNotContain(classes, t => typeof(State).IsAssignableFrom(t) && !notKits.Contains(t) && !probe.States.Contains(t));
        Assert.DoesNotContain(classes, t => typeof(Entity).IsAssignableFrom(t) && t != typeof(Projectile) && !entities.Contains(t));
        var kitViews = new[]
        {
            typeof(ChampionView), typeof(CoffinView), typeof(IllusionView), typeof(JiangshiView), typeof(GunnerAnimation), typeof(GunnerView), typeof(GunnerFrame),
            typeof(MatchChampion), typeof(MatchChampionGunner), typeof(GhostView), typeof(VampireView), typeof(ShadowmancerView), typeof(ExorcistView), typeof(StackView),
            typeof(ArrowView), typeof(DancerSkillView), typeof(FireballView), typeof(LightningView), typeof(SpritView), typeof(DiceView), typeof(SlotMachineView),
            typeof(EffectFieldView), typeof(EntityView), typeof(EffectView), typeof(ChainEffect), typeof(UltLightningEffect), typeof(SnakeView), typeof(TaoistSkillView),
            typeof(ChefUltView), typeof(GunnerUltEffect), typeof(GunnerUltLine), typeof(DeathEffectView),
        };
        Assert.Empty(kitViews.Except(views));
        Assert.Contains(kills, k => k.Team == TeamType.Blue);
        Assert.Contains(kills, k => k.Team == TeamType.Red);
        Assert.Empty(EngineHost.Exceptions);
        // No view's handler threw (GameView logs those and plays on).
        Assert.DoesNotContain(errors, e => e.Contains("Exception"));
    }

    /// <summary>
    /// The host of a 1-v-1 room takes a champion out of the pool (UsingChampPopup, which keeps at
    /// least 12) and the window closes, leaving the room the rest.
    /// </summary>
    [Fact]
    public void ARoomsPoolCanLeaveAChampionOut()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        foreach (var name in steam) steamWas[name] = Environment.GetEnvironmentVariable(name);
        Environment.SetEnvironmentVariable("STEAM_BROKER_PORT", port.ToString());
        Environment.SetEnvironmentVariable("STEAM_ID", "7301");
        Environment.SetEnvironmentVariable("STEAM_DATA_DIR", Path.Combine(folder, "steam"));
        var program = new Program(folder);
        new GameObject("SteamworksHandler", typeof(SteamworksHandler));
        program.Load("TitleScene");
        void Keys(string keys, Func<bool> done)
        {
            foreach (var k in keys.Split(' ')) program.Press(k);
            for (int i = 0; i < 6000 && !(program.KeysTaken && done()); i++) program.Frame();
            for (int i = 0; i < 100; i++) program.Frame();
        }
        Keys("MultiplayerButtons.Open ProfilePanel.Open ProfilePanel.TeamName=Hosts ProfilePanel.CoachName=Ann Y MultiplayerButtons.OpenLobbyList NewGameHostPanel.Open NewGameHostPanel.Title=room Y",
            () => SceneManager.GetActiveScene().name == "SingleMatchLobbyScene");
        var popup = UnityEngine.Object.FindObjectOfType<UsingChampPopup>(true);
        Keys("UsingChampPopup.Open UsingChampSlot.Select", () => true);
        Assert.True(popup.gameObject.activeSelf);
        Keys("B", () => !popup.gameObject.activeSelf);

        var pool = Newtonsoft.Json.JsonConvert.DeserializeObject<UsingChampData>(NetworkHandler.Instance.NowLobby.GetData("UsingChamp"));
        Assert.Equal(Enumerable.Range(1, program.Config.Game.Champions.Count - 1), pool.Champions);
        Assert.Empty(EngineHost.Exceptions);
    }
}
