using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A knockout bracket: Matches[r] are round r's matches (round 3 is the final) and TeamOrder[r]
/// the teams that reached round r. A later round's sides are filled in as winners come.
/// </summary>
[Serializable]
public class Tournament : Competition
{
    public List<List<MatchSchedule>> Matches = new List<List<MatchSchedule>>();
    public List<List<TeamInfo>> TeamOrder = new List<List<TeamInfo>>();

    /// <summary>
    /// Each first-round match sets a team of seed 1 against one of seed 4, or seed 2 against seed
    /// 3. The first round takes two days, then one day a round, from the day after today.
    /// </summary>
    public override List<MatchSchedule> CreateSchedule(int roundCount)
    {
        var info = (TournamentInfo)Info;
        var first = new List<TeamInfo>();
        for (int i = 0; i < info.Seed1.Count; i++)
        {
            first.Add(info.Seed1[i]);
            first.Add(info.Seed4[i]);
            first.Add(info.Seed2[i]);
            first.Add(info.Seed3[i]);
        }
        TeamOrder = new List<List<TeamInfo>> { first };
        Matches = new List<List<MatchSchedule>>();

        var today = Store.Global.Get<TodayData>(0);
        var day = today.Time.Day + 1;
        var result = new List<MatchSchedule>();
        var count = first.Count / 2;
        for (int round = 0; count >= 1; round++, count /= 2)
        {
            var matches = new List<MatchSchedule>();
            for (int i = 0; i < count; i++)
            {
                matches.Add(new MatchSchedule
                {
                    Round = round,
                    BlueTeam = round == 0 ? first[i * 2] : null,
                    RedTeam = round == 0 ? first[i * 2 + 1] : null,
                    // The first round is split over two days.
                    Date = new SeasonTime(Season, round == 0 ? day + i * 2 / count : day + round + 1),
                    Competition = this,
                    NeedWin = count == 1 ? 3 : 2,
                    PlayerCount = today.PlayerCount,
                    MatchInfoKey = "match.tournament",
                    MatchInfoParams = new Dictionary<string, string> { { "round", round.ToString() } },
                });
            }
            Matches.Add(matches);
            if (round > 0)
                TeamOrder.Add(new List<TeamInfo>());
            result.AddRange(matches);
        }
        return result;
    }

    public override void ApplyMatchResult(MatchSchedule schedule, int blueScore, int redScore, int blueKill, int redKill)
    {
        base.ApplyMatchResult(schedule, blueScore, redScore, blueKill, redKill);
        var round = schedule.Round;
        var index = Matches[round].IndexOf(schedule);
        if (round == Matches.Count - 1)
        {
            Winner = schedule.Winner;
            Second = schedule.Loser;
            IsEnd = true;
            EndDay = schedule.Date.Day;
            if (Winner.ID == 0 && !NetworkHandler.Instance.State.IsInGame())
                EventHandler.Publish(default(WorldsWinEvent));
            return;
        }
        TeamOrder[round + 1].Add(schedule.Winner);
        var next = Matches[round + 1][index / 2];
        if (index % 2 == 0)
            next.BlueTeam = schedule.Winner;
        else
            next.RedTeam = schedule.Winner;
    }
}
