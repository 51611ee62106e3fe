using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A round-robin season (one round a league day) followed by a step-ladder playoff of the top
/// PlayoffTeams: the lowest seeds meet first and each winner meets the next seed up.
/// </summary>
[Serializable]
public class League : Competition
{
    public const int MoveCount = 2;
    public const int FirstDay = 7;

    public Playoff Playoff;

    /// <summary>
    /// Half the league goes to the playoff, at most 5; a multiplayer league may play none.
    /// </summary>
    public int PlayoffTeams
    {
        get
        {
            if (!(Store.Global.Get<MultiplayData>(0)?.League?.RunPlayoff ?? true))
                return 0;
            return Math.Min(5, Teams.Count / 2);
        }
    }

    /// <summary>
    /// The league days the calendar lays out (TodayData.StartSeason): two halves of
    /// opponents * round / 2 days with a 6-day break between them.
    /// </summary>
    public static List<int> LeagueDays(int teamCount, int roundCount)
    {
        var season = (teamCount - 1) * roundCount / 2;
        var days = new List<int>();
        for (int i = 0; i < season; i++)
            days.Add(FirstDay + i);
        var endScrim = FirstDay - 1 + season + 7;
        for (int i = 0; i < season; i++)
            days.Add(endScrim + i);
        return days;
    }

    public override List<MatchSchedule> CreateSchedule(int roundCount)
    {
        var teams = new List<TeamInfo>(Teams);
        // An odd count gets a bye, written as a missing team.
        if (teams.Count % 2 == 1)
            teams.Add(null);
        var n = teams.Count;
        var playerCount = Store.Global.Get<TodayData>(0).PlayerCount;

        // Circle method: the first team stays, the others turn one place a round.
        var rounds = new List<LeagueRound>();
        var order = new List<TeamInfo>(teams);
        for (int r = 0; r < n - 1; r++)
        {
            var matches = new List<MatchSchedule>();
            for (int i = 0; i < n / 2; i++)
            {
                var blue = order[i];
                var red = order[n - 1 - i];
                if (blue == null || red == null)
                    continue;
                // Alternate sides so that a team is not always blue.
                if (r % 2 == 1)
                    (blue, red) = (red, blue);
                matches.Add(new MatchSchedule
                {
                    BlueTeam = blue,
                    RedTeam = red,
                    Competition = this,
                    NeedWin = 2,
                    PlayerCount = playerCount,
                    MatchInfoKey = "match.league",
                });
            }
            rounds.Add(new LeagueRound(matches));
            var last = order[n - 1];
            order.RemoveAt(n - 1);
            order.Insert(1, last);
        }
        var all = new List<LeagueRound>();
        for (int c = 0; c < roundCount; c++)
        {
            all.AddRange(rounds);
            // The next cycle plays the same pairings with sides swapped, as matches of its own.
            rounds = rounds.Select(r => r.Invert()).ToList();
        }

        var days = LeagueDays(Teams.Count, roundCount);
        var result = new List<MatchSchedule>();
        for (int k = 0; k < all.Count; k++)
        {
            // With more rounds than days (odd counts), some days take two rounds.
            var day = days.Count == 0 ? FirstDay : days[k * days.Count / all.Count];
            foreach (var match in all[k].Matches)
            {
                match.Round = k + 1;
                match.Date = new SeasonTime(Season, day);
                match.MatchInfoParams = new Dictionary<string, string> { { "round", (k + 1).ToString() } };
                result.Add(match);
            }
        }
        return result;
    }

    public override void ApplyMatchResult(MatchSchedule schedule, int blueScore, int redScore, int blueKill, int redKill)
    {
        if (Playoff == null)
        {
            base.ApplyMatchResult(schedule, blueScore, redScore, blueKill, redKill);
            // Sponsor goals count regular-season matches only.
            if (schedule.BlueTeam.UseKey)
                Store.Global.Get<TodayData>(schedule.BlueTeam.ID).ApplyMatch(blueScore, redScore);
            if (schedule.RedTeam.UseKey)
                Store.Global.Get<TodayData>(schedule.RedTeam.ID).ApplyMatch(redScore, blueScore);
            if (Store.Global.Query<MatchSchedule>(s => s.Competition == this && !s.IsPlaying).Count == 0)
                EndRegular(schedule.Date.Day);
            return;
        }
        AddGold(schedule);
        NextPlayoff(schedule);
    }

    void EndRegular(int day)
    {
        foreach (var team in Teams.Where(t => t.UseKey))
            Store.Global.Get<TodayData>(team.ID).LeagueEnd();

        var count = PlayoffTeams;
        if (count < 2)
        {
            var ranked = Ranked();
            Finish(ranked[0], ranked[1], day);
            return;
        }
        StartPlayoff(count, day);
    }

    void StartPlayoff(int count, int day)
    {
        var today = Store.Global.Get<TodayData>(0);
        // Lowest seed first: Teams[0] meets Teams[1], the winner meets Teams[2], and so on.
        var seeds = Ranked().Take(count).Reverse().ToList();
        Playoff = new Playoff { Teams = seeds, ResultRank = new List<TeamInfo>(), Schedules = new List<MatchSchedule>() };
        for (int i = 0; i < count - 1; i++)
        {
            var schedule = new MatchSchedule
            {
                Round = i,
                BlueTeam = seeds[i + 1],
                RedTeam = i == 0 ? seeds[0] : null,
                Date = new SeasonTime(Season, day + 1 + i),
                Competition = this,
                NeedWin = i == count - 2 ? 3 : 2,
                PlayerCount = today.PlayerCount,
                MatchInfoKey = "match.playoff",
                MatchInfoParams = new Dictionary<string, string>(),
            };
            Store.Global.Add(schedule);
            Playoff.Schedules.Add(schedule);
            today.Days[schedule.Date.Day] = TodayTypes.SimLobby;
        }
        NetworkHandler.Instance.BroadcastToClient(new SyncNewSchedulePacket
        {
            Schedule = Playoff.Schedules.Select(s => (MatchScheduleData)s).ToList()
        });
        BroadcastPlayoff();
    }

    void BroadcastPlayoff()
    {
        NetworkHandler.Instance.BroadcastToClient(new SyncPlayoffPacket
        {
            ID = ID,
            Teams = Playoff.Teams.Select(t => t.ID).ToList(),
            ResultRank = Playoff.ResultRank.Select(t => t.ID).ToList(),
            Schedules = Playoff.Schedules.Select(s => s.ID).ToList(),
        });
    }

    void NextPlayoff(MatchSchedule schedule)
    {
        Playoff.ResultRank.Insert(0, schedule.Loser);
        var index = Playoff.Schedules.IndexOf(schedule);
        if (index == Playoff.Schedules.Count - 1)
        {
            Playoff.ResultRank.Insert(0, schedule.Winner);
            Finish(schedule.Winner, schedule.Loser, schedule.Date.Day);
        }
        else
        {
            var next = Playoff.Schedules[index + 1];
            next.RedTeam = schedule.Winner;
            NetworkHandler.Instance.BroadcastToClient(new SyncPlayoffSchedulePacket { ID = next.ID, RedTeam = next.RedTeam.ID });
        }
        BroadcastPlayoff();
    }

    void Finish(TeamInfo winner, TeamInfo second, int day)
    {
        Winner = winner;
        Second = second;
        IsEnd = true;
        EndDay = day;
        foreach (var team in Teams.Where(t => t.UseKey))
            Store.Global.Get<TodayData>(team.ID).NowSeasonStat.IsEnd = true;
    }

    /// <summary>
    /// Teams by standing. A league that played no match (one without the player) ranks by
    /// strength instead.
    /// </summary>
    public List<TeamInfo> Ranked()
    {
        if (MatchResults.All(r => r.Win + r.Lose == 0))
            return Teams.OrderByDescending(t => t.Stat).ThenBy(t => t.ID).ToList();
        return Teams.OrderBy(GetRank).ToList();
    }

    public List<TeamInfo> GetPromoted()
    {
        if (IsEnd && Winner != null)
            return new List<TeamInfo> { Winner, Second };
        return Ranked().Take(MoveCount).ToList();
    }

    public List<TeamInfo> GetDemoted()
    {
        var ranked = Ranked();
        return ranked.Skip(ranked.Count - MoveCount).ToList();
    }
}
