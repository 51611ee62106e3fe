/*
 * Sends a league as store IDs plus a champion stat; the receiver rebuilds the League through
 * LeagueData's implicit conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class LeagueData
{
    public int InfoID;
    public List<int> TeamID;
    public int Season;
    public static implicit operator League(LeagueData d)
    {
        League league = new League()
        {
            Info = Store.Global.Get<LeagueInfo>(d.InfoID),
            Teams = d.TeamID.Select(id => Store.Global.Get<TeamInfo>(id)).ToList(),
            Season = d.Season
        };
        // Info and Teams come from the global store, so they must be stored first; Init runs only
        // after every field is set.
        league.Init();
        return league;
    }
}

[Serializable]
public class SyncNewCompetitionPacket : TFMPacket
{
    public LeagueData Competition;
    public CompetitionChampionStat Stat;
}
