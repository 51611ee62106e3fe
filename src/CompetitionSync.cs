/*
 * Applies competition, schedule and league packets to the global Store, turning the integer IDs
 * they carry back into stored TeamInfo, Athlete, MatchSchedule and Competition objects. New
 * objects enter the store through Add, or through Set at a given ID. Later packets find those
 * objects by ID and update them in place. These handlers don't test their lookups for null, so the
 * objects a packet refers to must already be stored when it arrives.
 */
using System.Linq;

public class CompetitionSync
{
    [SubscribePacket]
    public static void OnSyncPlayerResultPacket(SyncPlayerResultPacket packet)
    {
        Competition competition = Store.Global.Get<Competition>(packet.ID);
        // Each row's Athlete is looked up by the row's ID; an unknown ID leaves Athlete null
        // rather than skipping the row.
        var results = packet.Data.Select(d => new PlayerResult()
        { 
            Athlete = Store.Global.Get<Athlete>(d.ID), 
            Deal = d.Deal,
            Heal = d.Heal,
            Tank = d.Tank,
            Kill = d.Kill,
            Assist = d.Assist,
            Death = d.Death, 
            Set = d.Set 
        }).ToList();
        competition.ResetPlayerResults(results);
    }

    [SubscribePacket]
    public static void OnSyncGameStatPacket(SyncGameStatPacket packet)
    {
        Store.Global.Add(packet.Stat);
    }

    [SubscribePacket]
    public static void OnSyncNewCompetition(SyncNewCompetitionPacket packet)
    {
        // The cast to League runs LeagueData's implicit operator, which resolves the IDs and calls
        // Init; the result is then stored as a Competition.
        Store.Global.Add((Competition)(League)packet.Competition);
        Store.Global.Add(packet.Stat);
    }

    [SubscribePacket]
    public static void OnSyncNewSchedule(SyncNewSchedulePacket packet)
    {
        // Each entry is converted by MatchScheduleData's implicit operator, and the whole list is
        // passed to Add in one call.
        var schedule = packet.Schedule.Select(s => (MatchSchedule)s).ToList();
        Store.Global.Add(schedule);
    }

    [SubscribePacket]
    public static void OnSyncCompetitionChampionStat(SyncCompetitionChampionStatPacket packet)
    {
        Store.Global.Set(packet.ID, packet.Stat);
    }

    [SubscribePacket]
    public static void OnSyncMatchScheduleResult(SyncMatchScheduleResultPacket packet)
    {
        MatchSchedule schedule = Store.Global.Get<MatchSchedule>(packet.ID);
        // A result marks the match as playing with Progress 1 before the scores and kills are
        // copied in.
        schedule.IsPlaying = true;
        schedule.Progress = 1;
        schedule.BlueScore = packet.BlueScore;
        schedule.RedScore = packet.RedScore;
        schedule.BlueKill = packet.BlueKill;
        schedule.RedKill = packet.RedKill;
    }

    [SubscribePacket]
    public static void OnSyncMatchResult(SyncMatchResultPacket packet)
    {
        Store.Global.Get<Competition>(packet.ID).MatchResults = packet.Result;
    }

    [SubscribePacket]
    public static void OnSyncCompetitionResult(SyncCompetitionResultPacket packet)
    {
        Competition competition = Store.Global.Get<Competition>(packet.ID);
        competition.IsEnd = true;
        competition.Winner = Store.Global.Get<TeamInfo>(packet.Winner);
        competition.Second = Store.Global.Get<TeamInfo>(packet.Second);
    }

    [SubscribePacket]
    public static void OnSyncPlayoffResult(SyncCompetitionResultPacket packet)
    {
        Competition competition = Store.Global.Get<Competition>(packet.ID);
        competition.IsEnd = true;
        competition.Winner = Store.Global.Get<TeamInfo>(packet.Winner);
        competition.Second = Store.Global.Get<TeamInfo>(packet.Second);
    }

    [SubscribePacket]
    public static void OnSyncPlayoff(SyncPlayoffPacket packet)
    {
        // The stored competition must be a League, because the as cast yields null for any other
        // type.
        League league = Store.Global.Get<Competition>(packet.ID) as League;
        league.Playoff = new Playoff()
        {
            Teams = packet.Teams.Select(t => Store.Global.Get<TeamInfo>(t)).ToList(), 
            ResultRank = packet.ResultRank.Select(t => Store.Global.Get<TeamInfo>(t)).ToList(), 
            Schedules = packet.Schedules.Select(s => Store.Global.Get<MatchSchedule>(s)).ToList()
        };
        // Every playoff match day is set to SimLobby in TodayData.Days, indexed by the schedule's
        // Date.Day.
        foreach(MatchSchedule schedule in league.Playoff.Schedules)
        {
            Store.Global.Get<TodayData>(0).Days[schedule.Date.Day] = TodayTypes.SimLobby;
        }
    }

    [SubscribePacket]
    public static void OnSyncPlayoffSchedule(SyncPlayoffSchedulePacket packet)
    {
        // Only RedTeam is filled in here; the rest of the schedule is already stored.
        Store.Global.Get<MatchSchedule>(packet.ID).RedTeam = Store.Global.Get<TeamInfo>(packet.RedTeam);
    }

    [SubscribePacket]
    public static void OnSyncKeepData(SyncKeepDataPacket packet)
    {
        Store.Global.Set(packet.ID, packet.Data);
    }

    [SubscribePacket]
    public static void OnSyncLeagueInfo(SyncLeagueInfoPacket packet)
    {
        // LeagueInfo lives at store ID 0, and its four fields are overwritten in place.
        LeagueInfo info = Store.Global.Get<LeagueInfo>(0);
        info.GoldBase = packet.GoldBase;
        info.MaterialBase = packet.MaterialBase;
        info.Level = packet.Level;
        info.Sponser = packet.Sponser;
    }
}
