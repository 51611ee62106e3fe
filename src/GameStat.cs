/*
 * Stores one game's result: teams, scores, bans, picks and per-athlete stats. Two static methods
 * rank the current patch's roster by building a ChampionRankStat per champion and feeding each
 * selected stored game to every one of them. The first uses all stored games and the second only
 * games since the latest patch news. SendEvent publishes result, win, champion-use and
 * category-use events for both sides after a game.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class AthleteMatchStat
{
    public MatchStat Stat;

    public int AthleteID;

    /// <summary>
    /// Looked up in the store on every read, not cached.
    /// </summary>
    public Athlete Athlete => Store.Global.Get<Athlete>(AthleteID);
}

[Serializable]
public class GameStat : Savable
{
    public int ScheduleID;
    public int Season;
    public int Day;
    public int Set;

    public int BlueTeamID;
    public int RedTeamID;
    public int BlueScore;
    public int RedScore;

    public TeamType WinTeam;

    public List<string> BlueBan;
    public List<string> BluePick;
    public List<string> RedBan;
    public List<string> RedPick;

    public List<AthleteMatchStat> ChampStat;

    public bool IsOvertime = false;
    public bool IsSuddenDeath = false;

    public MatchSchedule Schedule => Store.Global.Get<MatchSchedule>(ScheduleID);

    public TeamInfo BlueTeam => Store.Global.Get<TeamInfo>(BlueTeamID);
    public TeamInfo RedTeam => Store.Global.Get<TeamInfo>(RedTeamID);

    /// <summary>
    /// Uses every stored game regardless of patch, optionally tied to one athlete. Cost grows with
    /// games times roster size.
    /// </summary>
    public static List<ChampionRankStat> GetChampionRanks(GameConfig config, Athlete athlete = null)
    {
        var stats = config.GetChampionsByPatch(Store
            .Global.Get<TodayData>(0).Patch).Select(c => new ChampionRankStat(athlete, c.Name)).ToList();

        foreach (var gamestat in Store.Global.GetAll<GameStat>())
            foreach (var stat in stats)
                stat.Add(gamestat);

        // Highest win rate comes first. Rates that match exactly are ordered by more picks first.
        stats.Sort((a, b) =>
        {
            if (a.WinRate == b.WinRate)
                return b.PickCount.CompareTo(a.PickCount);

            return b.WinRate.CompareTo(a.WinRate);
        });

        return stats;
    }
    
    public static List<ChampionRankStat> GetChampionRanksNowPatch(GameConfig config)
    {
        var stats = config.GetChampionsByPatch(Store
            .Global.Get<TodayData>(0).Patch).Select(c => new ChampionRankStat(null, c.Name)).ToList();

        var v = Store.Global.Get<TodayData>(0);

        var gstat = Store.Global.GetAll<GameStat>();
        List<News> n = v.NewsAll.Where(news => news is PatchNews).ToList();
        // The patch start is the date of the last PatchNews in NewsAll. With none, it is the first
        // season's day 1, which counts from the start.
        SeasonTime t = n.Count == 0 ? new SeasonTime(TodayData.FirstSeason, 1) : n[n.Count - 1].Date;
        // Keeps games from a later season, or from the same season on or after the patch day. With
        // a patch at season 3 day 10, season 3 day 9 is excluded while day 10 and season 4 day 1
        // are included.
        foreach (var gamestat in gstat)
            if(gamestat.Season >= t.Season)
                if(gamestat.Season != t.Season || gamestat.Day >= t.Day)
                    foreach (var stat in stats)
                        stat.Add(gamestat);


        stats.Sort((a, b) =>
        {
            if (a.WinRate == b.WinRate)
                return b.PickCount.CompareTo(a.PickCount);

            return b.WinRate.CompareTo(a.WinRate);
        });

        return stats;
    }


    public void SendEvent(GameConfig config, List<Champion> blueChamp, List<Champion> redChamp)
    {
        // Each side's average of per-champion stat sums, halved, is sent as that team's average
        // stat.
        double blueState = blueChamp.Average(c => c.Athlete.GetStatSum(c.InfoIndex)) / 2;
        double redState = redChamp.Average(c => c.Athlete.GetStatSum(c.InfoIndex)) / 2;

        // Two mirrored events, one from each team's point of view.
        EventHandler.Publish(new GameResultEvent
        {
            MyTeam = BlueTeam.ID,
            MyKill = BlueScore,
            EnemyKill = RedScore,
            MyAverStat = blueState,
            EnemyAverStat = redState
        });
        EventHandler.Publish(new GameResultEvent
        {
            MyTeam = RedTeam.ID,
            MyKill = RedScore,
            EnemyKill = BlueScore,
            MyAverStat = redState,
            EnemyAverStat = blueState
        });

        List<ChampionCategory> myUseChampions = new List<ChampionCategory>(), enemyUseChampions = new List<ChampionCategory>();

        // Only the winner gets GameWinEvent; on equal scores it goes to red.
        if (BlueScore > RedScore)
            EventHandler.Publish(new GameWinEvent() { MyTeam = BlueTeam.ID, MyKill = BlueScore, EnemyKill = RedScore, IsOvertime = IsOvertime, IsSuddenDeath = IsSuddenDeath });
        else
            EventHandler.Publish(new GameWinEvent() { MyTeam = RedTeam.ID, MyKill = RedScore, EnemyKill = BlueScore, IsOvertime = IsOvertime, IsSuddenDeath = IsSuddenDeath });


        foreach (var blue in BluePick)
        {
            // Each picked ID must match a champion in blueChamp, since Find returns null
            // otherwise.
            var stat = blueChamp.Find(c => c.ID == blue).Stat.Stat;
            EventHandler.Publish(new ChampUseEvent
            {
                IsWin = BlueScore > RedScore,
                Name = blue,
                Team = BlueTeam.ID,
                Kill = stat.Kill,
                Death = stat.Death,
                Assist = stat.Assist
            });

            // Categories are collected here so all category events follow all champion events.
            myUseChampions.Add(config.GetEntity<ChampionInfo>(blue).Category);
        }

        foreach (var red in RedPick)
        {
            var stat = redChamp.Find(c => c.ID == red).Stat.Stat;
            EventHandler.Publish(new ChampUseEvent
            {
                IsWin = RedScore > BlueScore,
                Name = red,
                Team = RedTeam.ID,
                Kill = stat.Kill,
                Death = stat.Death,
                Assist = stat.Assist
            });

            enemyUseChampions.Add(config.GetEntity<ChampionInfo>(red).Category);
        }

        // One event per pick, so two picks of the same category count twice.
        foreach (var my in myUseChampions)
            EventHandler.Publish(new CategoryUseEvent
            {
                IsWin = BlueScore > RedScore,
                MyTeam = BlueTeam.ID,
                Category = my
            });

        foreach (var enemy in enemyUseChampions)
            EventHandler.Publish(new CategoryUseEvent
            {
                IsWin = RedScore > BlueScore,
                MyTeam = RedTeam.ID,
                Category = enemy
            });
    }
}
