using System;
using System.Collections.Generic;

/// <summary>
/// A knockout competition's entry: four seed groups that meet in the first round.
/// </summary>
[Serializable]
public class TournamentInfo : CompetitionInfo
{
    public List<TeamInfo> Seed1;
    public List<TeamInfo> Seed2;
    public List<TeamInfo> Seed3;
    public List<TeamInfo> Seed4;

    public override Competition CreateCompetition(int season)
    {
        var comp = new Tournament
        {
            Info = this,
            Teams = new List<TeamInfo>(Teams),
            Season = season
        };
        comp.Init();
        return comp;
    }
}
