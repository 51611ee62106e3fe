using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Banpick;
using Banpick.ML;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Ban/pick as the match screen runs it: the set's IBanPick built the way MatchHandler builds it,
/// each AI turn through GameRunner.RunBanpick, each choice applied the way MatchHandler applies it;
/// and the ban/pick test bench.
/// </summary>
[Collection("Engine")]
public class BanpickTests : EngineTest
{
    public BanpickTests()
    {
        PredictionModel.SetRawData(Model(2).bytes, Model(3).bytes, Model(4).bytes);
    }

    TextAsset Model(int size) => loader.Load<TextAsset>($"Model{size}.bytes");

    void NewCareer(int playerCount, bool useNewAI)
    {
        Store.Global = new Store(config, "banpick.tfm", false);
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = 3 }, "Coach", 1, config, config.Hair);
        Store.Global.Data.UseNewAI = useNewAI;
        var today = Store.Global.Get<TodayData>(0);
        today.PlayerCount = playerCount;
        today.Patch = 99;
        // The line-up: the first athletes of each side play.
        foreach (var team in new[] { Store.Global.Get<TeamInfo>(0), Store.Global.Get<TeamInfo>(1) })
            for (int i = 0; i < team.Athletes.Count; i++)
                team.Athletes[i].Belong = i < playerCount ? AthleteBelong.FirstTeam : AthleteBelong.Academy;
    }

    /// <summary>
    /// The set as MatchHandler.InitDefaultInfo builds it: the AI from the opponent's network,
    /// the global ban, strategies, the Game and the first-team athletes in slot order.
    /// </summary>
    (IBanPick, Game, List<Athlete>, List<Athlete>) BuildSet(int k)
    {
        var today = Store.Global.Get<TodayData>(0);
        var blueTeam = Store.Global.Get<TeamInfo>(0);
        var redTeam = Store.Global.Get<TeamInfo>(1);
        var network = Store.Global.GetNetwork(redTeam.ID);
        IBanPick banpick = Store.Global.UseNewAI
            ? new MtcsBanPick(network as PredictionModel, config.Game, today.Patch, new RandomWrapper(7), today.BanpickRule, 0.4f, k)
            : new MonteBanPick(network, config.Game, today.Patch, new RandomWrapper(7), today.BanpickRule, k);
        if (today.GlobalBan != null)
            banpick.GlobalBan(config.Game.GetChampionByName(today.GlobalBan));
        banpick.SetStrategy(blueTeam.Strategy, redTeam.Strategy);
        var game = new Game(today.PlayerCount, 1, 2, config.Game, blueTeam, redTeam, new RandomWrapper(7), true, new GameRule());
        var blue = blueTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        var red = redTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        for (int i = 0; i < today.PlayerCount; i++)
        {
            banpick.Add(blue[i], TeamType.Blue);
            banpick.Add(red[i], TeamType.Red);
        }
        return (banpick, game, blue, red);
    }

    static string Run(IBanPick banpick, TeamType team, bool isPick)
    {
        var task = GameRunner.RunBanpick(banpick, team, isPick, false);
        Assert.True(SpinWait.SpinUntil(() => task.IsComplete, 60000));
        return task.Result;
    }

    /// <summary>
    /// MatchHandler.BanChampion and SelectChampion: the choice goes to the AI's board and to Game.
    /// </summary>
    void Apply(IBanPick banpick, Game game, TeamType team, bool isPick, string name, Athlete athlete)
    {
        var info = config.Game.GetEntity<ChampionInfo>(name);
        if (isPick)
        {
            game.AddChampion(name, team, athlete, false);
            banpick.Pick(info, team, athlete);
        }
        else
        {
            banpick.Ban(info);
            (team == TeamType.Blue ? game.BlueBan : game.RedBan).Add(name);
        }
    }

    /// <summary>
    /// Walks the rule's turns; blue's choices come from player when given, the rest from the AI.
    /// </summary>
    void Draft(IBanPick banpick, Game game, List<Athlete> blue, List<Athlete> red, Func<List<string>, string> player = null)
    {
        var rule = Store.Global.Get<TodayData>(0).BanpickRule;
        var taken = new List<string>();
        var picks = new Dictionary<TeamType, int> { { TeamType.Blue, 0 }, { TeamType.Red, 0 } };
        foreach (var (team, count, isPick) in BanpickUtil.GetTurns(rule))
        {
            if (count == 0) break;
            var name = team == TeamType.Blue && player != null ? player(taken) : Run(banpick, team, isPick);
            Assert.NotNull(name);
            taken.Add(name);
            Apply(banpick, game, team, isPick, name, isPick ? (team == TeamType.Blue ? blue : red)[picks[team]++] : null);
        }
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 3)]
    public void AiFillsEveryBanAndPickWithLegalChampions(bool useNewAI, int playerCount)
    {
        NewCareer(playerCount, useNewAI);
        var (banpick, game, blue, red) = BuildSet(60);
        Draft(banpick, game, blue, red);

        var today = Store.Global.Get<TodayData>(0);
        var pool = config.Game.GetChampionsByPatch(today.Patch).Select(c => c.Name).ToList();
        var bans = game.BlueBan.Concat(game.RedBan).ToList();
        var picks = game.FindChampions(c => true).Select(c => c.GetInfo().Name).ToList();
        var turns = BanpickUtil.GetTurns(today.BanpickRule).TakeWhile(t => t.Item2 != 0).ToList();
        Assert.Equal(turns.Count(t => !t.Item3), bans.Count);
        Assert.Equal(playerCount * 2, picks.Count);
        Assert.Equal(bans.Count + picks.Count, bans.Concat(picks).Distinct().Count());
        Assert.All(bans.Concat(picks), name => Assert.Contains(name, pool));

        // The AI side's champions are dealt to its athletes, each athlete once.
        var best = banpick.GetBest(TeamType.Red);
        Assert.Equal(red.Take(playerCount).Select(a => a.ID).OrderBy(i => i), best.Select(p => p.Cache.ID).OrderBy(i => i));
        Assert.Equal(game.FindChampions(c => c.Team == TeamType.Red).Select(c => c.GetInfo().Name).OrderBy(n => n),
            best.Select(p => p.Champ.Name).OrderBy(n => n));
    }

    [Fact]
    public void PlayerChoicesLandInGameAndTheRandomAiAvoidsThem()
    {
        NewCareer(2, false);
        var today = Store.Global.Get<TodayData>(0);
        var (_, game, blue, red) = BuildSet(60);
        IBanPick banpick = new RandomBanPick(config.Game, today.Patch, new RandomWrapper(3));
        for (int i = 0; i < 2; i++)
        {
            banpick.Add(blue[i], TeamType.Blue);
            banpick.Add(red[i], TeamType.Red);
        }
        var pool = config.Game.GetChampionsByPatch(today.Patch).Select(c => c.Name).ToList();
        var mine = new List<string>();
        Draft(banpick, game, blue, red, taken =>
        {
            mine.Add(pool.First(n => !taken.Contains(n)));
            return mine[mine.Count - 1];
        });

        Assert.Equal(mine[0], Assert.Single(game.BlueBan));
        var bluePicks = game.FindChampions(c => c.Team == TeamType.Blue);
        Assert.Equal(mine.Skip(1), bluePicks.Select(c => c.GetInfo().Name));
        Assert.Equal(blue.Take(2).Select(a => a.ID), bluePicks.Select(c => c.Athlete.ID));
        var theirs = game.RedBan.Concat(game.FindChampions(c => c.Team == TeamType.Red).Select(c => c.GetInfo().Name)).ToList();
        Assert.Equal(3, theirs.Count);
        Assert.Empty(theirs.Intersect(mine));
    }

    BanPickTestHandler NewBench()
    {
        var go = new GameObject("Bench");
        go.SetActive(false);
        var bench = go.AddComponent<BanPickTestHandler>();
        bench.Config = config;
        bench.Model2 = Model(2);
        bench.Model3 = Model(3);
        bench.Model4 = Model(4);
        bench.Reset = true;
        bench.PlayerCount = 2;
        bench.Rule = 0;
        bench.Patch = 99;
        bench.BlueMonteK = 40;
        bench.RedMonteK = 40;
        bench.BlueStatMin = bench.RedStatMin = 10;
        bench.BlueStatMax = bench.RedStatMax = 30;
        bench.Panel = go.AddComponent<BanPickMatchPanel>();
        bench.Panel.Text = go.AddComponent<Text>();
        bench.View = go.AddComponent<ChampValueList>();
        bench.FitText1 = new GameObject("Fit1").AddComponent<Text>();
        bench.FitText2 = new GameObject("Fit2").AddComponent<Text>();
        bench.FitText3 = new GameObject("Fit3").AddComponent<Text>();
        go.SetActive(true);
        EngineHost.RunFrame();
        return bench;
    }

    /// <summary>
    /// Frames go on (the games run on worker threads) until done or a minute has passed.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 60 && EngineHost.Exceptions.Count == 0)
        {
            EngineHost.RunFrame();
            Thread.Sleep(1);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TestBenchPlaysAnAiBatchToItsOutput()
    {
        // The README's command: the bench as the start lays it out, with its inspector values, its button pressed
        // once it has started; then again without Reset, on the athletes the first run saved.
        foreach (var reset in new[] { "true", "false" })
        {
            var program = new Program(folder);
            foreach (var (field, value) in new[] { ("Reset", reset), ("PlayerCount", "2"), ("MatchCount", "2"), ("RedOriginal", "true"), ("click", "PlayRandomMatch") })
                program.Options[field] = value;
            program.Load("BanPickTestHandler");
            var bench = (BanPickTestHandler)program.RootComponent;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!bench.FitText2.text.Contains(" 2 경기") && clock.Elapsed.TotalSeconds < 60 && EngineHost.Exceptions.Count == 0) program.Frame();
            Assert.Empty(EngineHost.Exceptions);

            Assert.StartsWith("Blue ", bench.Panel.Text.text);
            Assert.Contains("블루 승", bench.FitText3.text);
        }
    }

    /// <summary>
    /// CheckPatch writes the spread of the champions' rates; each minimum and maximum is a rate the
    /// batch reached.
    /// </summary>
    [Fact]
    public void TestBenchPatchCheckWritesTheSpread()
    {
        var bench = NewBench();
        bench.PatchRound = 1;
        bench.RandomCount = 100;
        bench.Patch = 1;
        Directory.CreateDirectory(Path.Combine(folder, "BanpickTest"));
        bench.CheckPatch();
        var file = Path.Combine(folder, "BanpickTest/total.json");
        RunUntil(() => File.Exists(file));

        var dist = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Distribute>>(File.ReadAllText(file)).Single();
        Assert.InRange(dist.MinWinRate, 0, dist.MaxWinRate);
        Assert.InRange(dist.MaxWinRate, dist.MinWinRate, 1);
        // Every champion is picked and banned in 100 random drafts of 12 champions.
        Assert.InRange(dist.MinPickRate, 0.0001f, dist.MaxPickRate);
        Assert.InRange(dist.MaxPickRate, dist.MinPickRate, 1);
        Assert.InRange(dist.MinBanRate, 0.0001f, dist.MaxBanRate);
    }

    /// <summary>
    /// The model files parse into one block per champion after the first; a prediction is a
    /// probability, and swapping the sides gives its complement.
    /// </summary>
    [Fact]
    public void PredictionModelReadsTheBytesAndIsSymmetric()
    {
        NewCareer(3, true);
        var (banpick, game, blue, red) = BuildSet(1);
        var model = new PredictionModel();
        model.Init(blue.Take(3).ToList(), red.Take(3).ToList(), default, new Strategy { Timing = StrategyUltTiming.Late }, TeamType.Blue, TeamType.Red);
        Assert.Equal(config.Game.Entities.OfType<ChampionInfo>().Count(), PredictionModel.Model[3].Count);

        var b = new List<PickInfo> { new PickInfo(new AthleteCache(blue[0]), 0), new PickInfo(new AthleteCache(blue[1]), 5), new PickInfo(new AthleteCache(blue[2]), 11) };
        var r = new List<PickInfo> { new PickInfo(new AthleteCache(red[0]), 3), new PickInfo(new AthleteCache(red[1]), 7), new PickInfo(new AthleteCache(red[2]), 1) };
        var p = model.Predict(b, r, default, default);
        Assert.InRange(p, 0.0001f, 0.9999f);
        Assert.Equal(1 - p, model.Predict(r, b, default, default), 4);
    }
}
