using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Banpick;
using UnityEngine;

/// <summary>
/// Runs games and ban/pick searches on worker threads, so a view can play frames while they are
/// still being made.
/// </summary>
public static class GameRunner
{
    /// <summary>
    /// Plays the game to its end. The queue gets the opening frame (frame 0, with the starting
    /// spawns), then one frame per simulated frame, the last one marked IsLast.
    /// </summary>
    public static ConcurrentQueue<GameFrameData> RunGame(Game game)
    {
        ConcurrentQueue<GameFrameData> queue = new ConcurrentQueue<GameFrameData>();
        Start(() =>
        {
            try
            {
                game.Run(() =>
                {
                    if (game.Frame == 0) queue.Enqueue(game.NowState);
                }, () => queue.Enqueue(game.NowState));
            }
            catch (Exception e)
            {
                // A game that breaks still ends, so that a viewer waiting for the last frame stops.
                Debug.LogException(e);
                queue.Enqueue(new GameFrameData { IsLast = true });
            }
        });
        return queue;
    }

    /// <summary>
    /// Plays the game to its end without recording frames; resolves with the finished game.
    /// </summary>
    public static Task<Game> RunGameTask(Game game)
    {
        Task<Game> task = new Task<Game>();
        Start(() =>
        {
            try
            {
                game.Run();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            task.Resolve(game);
        });
        return task;
    }

    // The ban/pick AI shares its model between searches (PredictionModel.Model, read in by the first search of a
    // team size), so the searches of matches played at once run one at a time.
    static readonly object Search = new object();

    /// <summary>
    /// The champion name the ban/pick AI chooses for team: a pick or a ban, reversed (the worst
    /// choice) in a Lose event match.
    /// </summary>
    public static Task<string> RunBanpick(IBanPick banpick, TeamType team, bool pick, bool lose)
    {
        Task<string> task = new Task<string>();
        Start(() =>
        {
            ChampionInfo champion = null;
            try
            {
                lock (Search) champion = pick ? banpick.RecommendPick(team, true, lose) : banpick.RecommendBan(team, true, lose);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            task.Resolve(champion?.Name);
        });
        return task;
    }

    /// <summary>
    /// Decides a match nobody watches and applies its result, set by set until one side has
    /// NeedWin. Simulation (and Auto) plays each set as a game, the rest only draw scores: Win and
    /// Lose give every set to blue or red, Stat to a side with odds by its line-up's stats, Random
    /// at even odds. With saveStat the simulated games are recorded (game and athlete stats).
    /// </summary>
    public static void RunAutoSchedule(MatchSchedule schedule, bool saveStat, GamePlayType type)
    {
        if (schedule.IsPlaying) return;

        RandomWrapper rnd = new RandomWrapper(UnityEngine.Random.Range(0, 100000000));
        int need = Mathf.Max(1, schedule.NeedWin);
        int blue = 0, red = 0, blueKill = 0, redKill = 0;
        while (blue < need && red < need)
        {
            int blueSet, redSet;
            if (type == GamePlayType.Simulation || type == GamePlayType.Auto)
            {
                Game game = PlaySet(schedule, blue + red + 1, rnd);
                blueSet = game.BlueScore;
                redSet = game.RedScore;
                if (saveStat) SaveSet(schedule, game);
            }
            else
            {
                bool blueWin;
                if (type == GamePlayType.Win) blueWin = true;
                else if (type == GamePlayType.Lose) blueWin = false;
                else if (type == GamePlayType.Stat)
                {
                    int blueStat = Lineup(schedule.BlueTeam, schedule.PlayerCount).Sum(a => a.StatSum);
                    int redStat = Lineup(schedule.RedTeam, schedule.PlayerCount).Sum(a => a.StatSum);
                    blueWin = rnd.Range(0, Mathf.Max(1, blueStat + redStat)) < blueStat;
                }
                else blueWin = rnd.Range(0, 2) == 0;

                // The winner's kills, and fewer for the loser.
                int win = rnd.Range(5, 16);
                int lose = rnd.Range(0, win);
                blueSet = blueWin ? win : lose;
                redSet = blueWin ? lose : win;
            }

            // A tie goes to red, as in Game.SaveStat.
            if (blueSet > redSet) blue++;
            else red++;
            blueKill += blueSet;
            redKill += redSet;
        }

        schedule.ApplyMatchResult(blue, red, blueKill, redKill);
    }

    /// <summary>
    /// The first-team athletes who play, in roster order.
    /// </summary>
    static List<Athlete> Lineup(TeamInfo team, int count)
    {
        return team.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).Take(count).ToList();
    }

    /// <summary>
    /// One set between the two line-ups: each athlete in turn takes its most practised champion
    /// that is still free (of the patch's champions, less the day's global ban).
    /// </summary>
    static Game PlaySet(MatchSchedule schedule, int set, IRandomInterface rnd)
    {
        GameConfig config = Store.Global.Config.Game;
        TodayData today = Store.Global.Get<TodayData>(0);
        Game game = new Game(schedule.PlayerCount, set, schedule.NeedWin, config, schedule.BlueTeam, schedule.RedTeam, rnd, false, new GameRule(), schedule.BlueTeam.Strategy, schedule.RedTeam.Strategy);
        List<Athlete> blue = Lineup(schedule.BlueTeam, schedule.PlayerCount);
        List<Athlete> red = Lineup(schedule.RedTeam, schedule.PlayerCount);
        List<string> free = config.GetChampionsByPatch(today.Patch).Select(c => c.Name).Where(n => n != today.GlobalBan).ToList();
        for (int i = 0; i < Mathf.Max(blue.Count, red.Count); i++)
        {
            if (i < blue.Count) game.AddChampion(Pick(blue[i], free, rnd), TeamType.Blue, blue[i], false);
            if (i < red.Count) game.AddChampion(Pick(red[i], free, rnd), TeamType.Red, red[i], false);
        }
        game.SetStrategy(schedule.BlueTeam.Strategy, schedule.RedTeam.Strategy);
        game.Run();
        return game;
    }

    static string Pick(Athlete athlete, List<string> free, IRandomInterface rnd)
    {
        string best = null;
        int bestExp = 0;
        foreach (string name in free)
        {
            int exp = athlete.GetExp(name);
            if (exp > bestExp)
            {
                best = name;
                bestExp = exp;
            }
        }
        best ??= free.RandomSelect(rnd);
        free.Remove(best);
        return best;
    }

    static void SaveSet(MatchSchedule schedule, Game game)
    {
        game.SaveStat(schedule);
        foreach (Champion champion in game.FindChampions())
        {
            Athlete athlete = Store.Global.Get<Athlete>(champion.Athlete.ID);
            schedule.ApplyPlayerResult(game, champion.Stat.Stat, athlete);
        }
    }

    static void Start(ThreadStart work)
    {
        Thread thread = new Thread(work) { IsBackground = true };
        thread.Start();
    }
}
