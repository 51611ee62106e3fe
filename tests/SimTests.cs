/*
 * Runs the match engine on the shipped data. Setup loads the config once for the whole class and
 * installs a new global Store with the champion patch on every call. Each match test then builds a
 * Game from NewAthlete athletes. Whole sets run through GameRunner, and Drain collects their
 * frames from the queue; single rules are driven by hand by setting Frame and calling damage or
 * respawn directly. Formula and PathFinderInt are checked on their own with worked numbers.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The match simulation on the shipped data: a set played to its end, its result, and the rules
/// it rests on (death, assist, respawn, overtime, sudden death, damage and speed, path finding).
/// </summary>
[Collection("Engine")]
public class SimTests
{
    /// <summary>
    /// Shared by every test in the class and filled only on the first Setup, so the data files are
    /// read once.
    /// </summary>
    static Config config;

    /// <summary>
    /// The shipped data behind a fresh store (the champion patches the match reads).
    /// </summary>
    static Config Setup()
    {
        config ??= new DataLoader().LoadConfig();
        // A new Store on each call, so entities and patches from an earlier test are not seen by
        // the next one.
        Store.Global = new Store(config);
        Store.Global.Add(new ChampionPatch());
        return config;
    }

    static Athlete NewAthlete(int id, int attack = 1, int defence = 1)
    {
        // Attack and defence go in as stat values through ExpValue.ByStatValue; the experience
        // list starts empty.
        var stat = new AthleteStat { Attack = ExpValue.ByStatValue(attack), Defence = ExpValue.ByStatValue(defence), Exp = new List<ChampionExp>() };
        return new Athlete(false, stat) { ID = id, Name = "a" + id, Team = null, Look = new AthleteLooks(), Result = new PlayerResult(), Properties = new List<AthleteProperty>() };
    }

    static List<GameFrameData> Drain(ConcurrentQueue<GameFrameData> queue)
    {
        var frames = new List<GameFrameData>();
        // The Count check keeps frames[^1] from indexing an empty list. The loop blocks, sleeping
        // 1 ms whenever the queue is empty, until a frame marked IsLast has arrived.
        while (frames.Count == 0 || !frames[^1].IsLast)
        {
            if (queue.TryDequeue(out var frame)) frames.Add(frame);
            else Thread.Sleep(1);
        }
        return frames;
    }

    [Fact]
    public void FourVersusFourSet_RunsToAWinnerWithKillsOnBothSides()
    {
        var cfg = Setup();
        // Built as MatchHandler builds a set: store patches, athletes behind the picks, strategies.
        var game = new Game(4, 1, 2, cfg.Game, null, null, new RandomWrapper(7), true, new GameRule(), default, default);
        var names = cfg.Game.Champions.Select(c => c.Name).ToList();
        for (int i = 0; i < 4; i++)
        {
            // Blue takes the config's first four champions and red the next four, with athlete IDs
            // 0 to 7, so no champion is picked twice.
            game.AddChampion(names[i], TeamType.Blue, NewAthlete(i), false);
            game.AddChampion(names[i + 4], TeamType.Red, NewAthlete(i + 4), false);
        }
        game.SetStrategy(new Strategy { Timing = StrategyUltTiming.Early }, new Strategy { Combo = StrategyUltCombo.Separate });

        var frames = Drain(GameRunner.RunGame(game));

        Assert.True(game.IsEnd);
        Assert.NotEqual(game.BlueScore, game.RedScore);
        var kills = frames.SelectMany(f => f.EntityEvents).OfType<KillEvent>().ToList();
        Assert.Contains(kills, k => k.Team == TeamType.Blue);
        Assert.Contains(kills, k => k.Team == TeamType.Red);
        // Each kill scores exactly one point for the killer's side, so the two scores add up to
        // the kill count.
        Assert.Equal(game.BlueScore + game.RedScore, kills.Count);
        Assert.Equal(8, frames[0].Spawned.OfType<InfoSpawnData>().Count());
        // One frame is sent per simulated frame, including frame 0, hence Frame + 1.
        Assert.Equal(game.Frame + 1, frames.Count);
        var champions = game.FindChampions();
        // Every kill is matched by one recorded death across all champions.
        Assert.Equal(kills.Count, champions.Sum(c => c.Stat.Stat.Death));
        Assert.All(champions, c => Assert.True(c.Stat.Stat.Dealing > 0));
    }

    /// <summary>
    /// Linked copies (the Necromancer's clone of a fallen enemy, the Dancer's copy) play under their owner's athlete but
    /// score nothing: every stat report of the set (the match screen's panel keeps an athlete's last, and the set's
    /// saved stats are the panels') names the athlete's own pick.
    /// </summary>
    [Fact]
    public void LinkedCopiesSendNoStatReports()
    {
        var cfg = Setup();
        var game = new Game(4, 1, 2, cfg.Game, null, null, new RandomWrapper(2), true, new GameRule(), default, default);
        var picks = new[] { "Necromancer", "Dancer", "Swordman", "Archer", "Knight", "Ogre", "Bard", "Gunner" };
        for (int i = 0; i < 8; i++) game.AddChampion(picks[i], i < 4 ? TeamType.Blue : TeamType.Red, NewAthlete(i), false);
        game.SetStrategy(new Strategy { Timing = StrategyUltTiming.Early, Combo = StrategyUltCombo.Separate }, new Strategy());

        var reports = Drain(GameRunner.RunGame(game)).SelectMany(f => f.EntityEvents).OfType<MatchStatEvent>().ToList();

        // Copies are told apart from the picked champions by their LinkState, and both link kinds
        // must have appeared in the set.
        var copies = game.All.OfType<Champion>().Where(c => c.LinkState != LinkType.None).ToList();
        Assert.Contains(copies, c => c.LinkState == LinkType.UltLink);
        Assert.Contains(copies, c => c.LinkState == LinkType.NotUltLink);
        Assert.DoesNotContain(reports, r => copies.Any(c => c.Name == r.Entity));
        // r.ID indexes picks because each athlete's ID is its pick index i.
        Assert.All(reports, r => Assert.Equal(picks[r.ID], r.Stat.Champion));
    }

    [Fact]
    public void Death_ScoresForTheOtherSideCreditsKillAndAssist_ThenRespawnsInSpawnRect()
    {
        var cfg = Setup();
        var game = new Game(2, 1, 2, cfg.Game, null, null, new RandomWrapper(3), true, new GameRule(), default, default);
        var killer = game.GetEntity<Champion>(game.AddChampion("Swordman", TeamType.Blue, NewAthlete(0), false));
        var helper = game.GetEntity<Champion>(game.AddChampion("Archer", TeamType.Blue, NewAthlete(1), false));
        var victim = game.GetEntity<Champion>(game.AddChampion("Knight", TeamType.Red, NewAthlete(2), false));
        game.Frame = 100;

        // The helper interacts and deals damage first, which earns it the assist; the killer's
        // overkilling hit takes the kill.
        victim.Interact(helper);
        victim.ApplyDamage(helper, 10, true);
        victim.Interact(killer);
        victim.ApplyDamage(killer, victim.Hp + 100, true);

        Assert.True(victim.IsDead);
        Assert.Equal(1, game.BlueScore);
        Assert.Equal(0, game.RedScore);
        Assert.Equal(1, killer.Stat.Stat.Kill);
        Assert.Equal(1, helper.Stat.Stat.Assist);
        Assert.Equal(0, helper.Stat.Stat.Kill);
        Assert.Equal(1, victim.Stat.Stat.Death);
        Assert.Contains(game.EntityEvents, e => e is KillEvent k && k.Entity == killer.Name && k.Team == TeamType.Blue);
        Assert.Contains(game.EntityEvents, e => e is AssistEvent a && a.Entity == helper.Name);
        Assert.Contains(game.EntityEvents, e => e is DeathEvent d && d.Entity == victim.Name);
        Assert.Contains(game.EntityEvents, e => e is KillLogEvent l && l.KillerChamp == "Swordman" && l.KilledChamp == "Knight");

        // Still dead one frame before RespawnTime has passed, back on the frame it has.
        game.Frame = victim.DeathFrame + game.RespawnTime - 1;
        // For example, with DeathFrame 100 and RespawnTime 300, frame 399 still leaves the victim
        // dead and frame 400 revives it.
        victim.HandleRespawn();
        Assert.True(victim.IsDead);
        game.Frame++;
        victim.HandleRespawn();
        Assert.False(victim.IsDead);
        Assert.True(victim.RespawnFrame);
        Assert.Equal(victim.MaxHp, victim.Hp);
        // Red champions come back inside the red spawn rectangle from the config.
        Assert.True(cfg.Game.Setting.RedSpawn.Rect.Contains(victim.Position));
        Assert.Contains(game.EntityEvents, e => e is RespawnEvent r && r.Entity == victim.Name);
    }

    [Fact]
    public void TiedSet_RunsIntoOvertime_AndSuddenDeathForcesTheEnd()
    {
        var cfg = Setup();
        var game = new Game(2, 1, 2, cfg.Game, null, null, new RandomWrapper(5), false, new GameRule(), default, default);
        // Far too much Hp to be beaten in time: only the sudden death damage decides.
        game.AddChampion("Knight", TeamType.Blue, NewAthlete(0), false, new PatchData("Knight") { MaxHp = 8000 });
        game.AddChampion("ShieldBearer", TeamType.Red, NewAthlete(1), false, new PatchData("ShieldBearer") { MaxHp = 9000 });
        // Starting one frame before GameLength at 0 to 0 means regulation ends tied and overtime
        // begins at once.
        game.Frame = game.GameLength - 1;

        game.Run();

        // Sudden death is counted here as ten seconds of frames past GameLength; at 60 frames per
        // second that is GameLength + 600.
        int suddenDeath = game.GameLength + cfg.Game.Setting.FramePerSecond * 10;
        Assert.True(game.Frame > suddenDeath);
        // The side with less Hp falls first.
        Assert.Equal(1, game.RedScore);
        Assert.Equal(0, game.BlueScore);
    }

    [Fact]
    public void Formula_DamageRoundsDefenceUpAndScalesByTankMult()
    {
        // The expected values fit 50 × 100 / (100 + defence), then × mult / 100: defence 25 gives
        // 40, defence 0 gives 50, defence −80 is held at −50 and gives 100, and a mult of 150
        // gives 75.
        Assert.Equal(40, Formula.Damage(50, 25, 100));
        Assert.Equal(50, Formula.Damage(50, 0, 100));
        // Defence below -50 never raises damage beyond double.
        Assert.Equal(100, Formula.Damage(50, -80, 100));
        Assert.Equal(75, Formula.Damage(50, 0, 150));
    }

    [Fact]
    public void Formula_ApplySpeedScalesFramesButKeepsAtLeastOne()
    {
        // The cases fit frames × 100 / speed: 20 at 200 gives 10 and 20 at 50 gives 40. One frame
        // at 300 would drop below one, so it stays 1; zero frames stay 0.
        Assert.Equal(10, Formula.ApplySpeed(20, 200));
        Assert.Equal(40, Formula.ApplySpeed(20, 50));
        Assert.Equal(1, Formula.ApplySpeed(1, 300));
        Assert.Equal(0, Formula.ApplySpeed(0, 100));
    }

    [Fact]
    public void PathFinder_StandsOnTheGoalCircleNearestTheStart()
    {
        // The goal is a circle of radius From (50) around (300, 100). Its nearest point to the
        // start (100, 100) lies on the line between them, at (250, 100).
        var finder = new PathFinderInt(640, 360, new Vector2Int(100, 100), 12, TeamType.Blue, SideType.None, StrategyAllyDistance.Front, Vector2Int.zero);
        finder.AddGoal(new Goal { Center = new Vector2Int(300, 100), From = 50 });
        Assert.Equal(new List<Vector2Int> { new Vector2Int(250, 100) }, finder.Find());
    }

    [Fact]
    public void PathFinder_RightSideMovesTheStartOntoTheGoalsColumn()
    {
        // Red staying on its own (right) side of a goal to its right comes at it from above.
        var finder = new PathFinderInt(640, 360, new Vector2Int(50, 100), 12, TeamType.Red, SideType.Ally, StrategyAllyDistance.Front, Vector2Int.zero);
        finder.AddGoal(new Goal { Center = new Vector2Int(300, 100), From = 50 });
        // The answer sits straight below the goal's centre on its column: (300, 100 + 50).
        Assert.Equal(new List<Vector2Int> { new Vector2Int(300, 150) }, finder.Find());
    }

    [Fact]
    public void PathFinder_NearTheEdgeUsesTheCircleCrossingInsideTheField()
    {
        // The start is 20 above the goal centre, so the nearest circle point straight up, (320,
        // −10), lies outside the field. The assertions accept any point that is inside the 12-unit
        // margin (y between 12 and 348) and within integer rounding of the 50 radius.
        var finder = new PathFinderInt(640, 360, new Vector2Int(320, 20), 12, TeamType.Blue, SideType.None, StrategyAllyDistance.Front, Vector2Int.zero);
        finder.AddGoal(new Goal { Center = new Vector2Int(320, 40), From = 50 });
        var found = finder.Find();
        Assert.Single(found);
        Assert.True(found[0].y >= 12 && found[0].y <= 348);
        Assert.InRange(found[0].DistanceSq(new Vector2Int(320, 40)), 48 * 48, 51 * 51);
    }
}
