/*
 * Sends match schedules with teams and competition as store IDs. MatchScheduleData's implicit
 * conversion turns each one back into a MatchSchedule by resolving those IDs against the global
 * store, so the referenced teams and competition must already be stored.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MatchScheduleData
{
    public int Round;
    public SeasonTime Date;
    public string MatchInfoKey;
    public Dictionary<string, string> MatchInfoParams;
    public int BlueTeam;
    public int RedTeam;
    public int PlayerCount;
    public int NeedWin;
    public int Competition;

    public static implicit operator MatchSchedule(MatchScheduleData d)
    {
        return new MatchSchedule()
        {
            Round = d.Round,
            Date = new SeasonTime(d.Date.Season, d.Date.Day),
            MatchInfoKey = d.MatchInfoKey,
            MatchInfoParams = d.MatchInfoParams,
            BlueTeam = Store.Global.Get<TeamInfo>(d.BlueTeam),
            RedTeam = Store.Global.Get<TeamInfo>(d.RedTeam),
            PlayerCount = d.PlayerCount,
            NeedWin = d.NeedWin,
            Competition = Store.Global.Get<Competition>(d.Competition)
        };
    }
}

[Serializable]
public class SyncNewSchedulePacket : TFMPacket
{
    public List<MatchScheduleData> Schedule;
}
