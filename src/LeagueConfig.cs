/*
 * Builds a league of up to ten teams from the competition's team configs and registers the league
 * in the global Store. When withPlayerTeam is set, the player's team is placed first.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LeagueConfig", menuName = "Config/LeagueConfig")]
public class LeagueConfig : CompetitionConfig
{
    public RangeInfo SponserRange;
    public RangeInfo SponserMaterialRange;
    public List<SponserConditionConfigData> SponserCondition;
    
    public LeagueInfo CreateLeage(bool withPlayerTeam)
    {
        var teams = new List<TeamInfo>();
        if (withPlayerTeam)
            teams.Add(Store.Global.Get<TeamInfo>(0));
        foreach (var config in Teams)
        {
            // The cap is checked before CreateTeam, so with the player team present only nine
            // configs produce teams, and later configs are never built.
            if (teams.Count == 10)
                break;
            var team = config.CreateTeam();
            // A generated team that shares the player team's symbol takes SpareSymbol and
            // SpareName instead.
            if (config.Symbol == Store.Global.Get<TeamInfo>(0).Symbol)
            {
                team.Symbol = SpareSymbol;
                team.NameKey = SpareName;
            }
            teams.Add(team);
        }
        return CreateWithTeams(teams);
    }

    public LeagueInfo CreateWithTeams(List<TeamInfo> teams)
    {
        var league = new LeagueInfo()
        {
            Name = Name,
            Symbol = Symbol,
            Teams = new List<TeamInfo>(teams),
            Level = Level,
            GoldBase = GoldBase,
            MaterialBase = MaterialBase,
            Sponser = SponserRange,
            MaxFirstCount = MaxCount,
        };

        Store.Global.Add(league);
        return league;
    }
}
