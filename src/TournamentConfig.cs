/*
 * Creates tournament teams from the competition's team configs and builds a TournamentInfo that
 * splits the teams into four seeds. The seeds come either from shuffling one list or from four
 * given seed lists, and each tournament is added to the global Store.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "TournamentConfig", menuName = "Config/TournamentConfig")]
public class TournamentConfig : CompetitionConfig
{
    public int NormalBanpickDepth;

    /// <summary>
    /// Unlike LeagueConfig, every config yields a team and the player's team is not added; a symbol
    /// clash with the player's team switches to the spare symbol and name.
    /// </summary>
    public List<TeamInfo> CreateTeams()
    {
        var teams = new List<TeamInfo>();
        foreach (var config in Teams)
        {
            var team = config.CreateTeam();
            if (config.Symbol == Store.Global.Get<TeamInfo>(0).Symbol)
            {
                team.Symbol = SpareSymbol;
                team.NameKey = SpareName;
            }
            teams.Add(team);
        }
        return teams;
    }

    public TournamentInfo CreateTournament(List<TeamInfo> raw)
    {
        var teams = new List<TeamInfo>(raw);
        // Shuffling a copy leaves the caller's list in its original order.
        teams.Shuffle(default(UnityRandom));
        // Each seed holds Count / 4 teams and leftovers stay only in Teams, so 10 teams give seeds
        // of 2 and two unseeded teams.
        var size = raw.Count / 4;
        var seed1 = teams.Take(size).ToList();
        var seed2 = teams.Skip(size).Take(size).ToList();
        var seed3 = teams.Skip(size * 2).Take(size).ToList();
        var seed4 = teams.Skip(size * 3).Take(size).ToList();
        var tournament = new TournamentInfo()
        {
            Name = Name,
            Symbol = Symbol,
            Teams = teams,
            GoldBase = GoldBase,
            MaterialBase = MaterialBase,
            MaxFirstCount = MaxCount,
            Level = Level,
            Seed1 = seed1,
            Seed2 = seed2,
            Seed3 = seed3,
            Seed4 = seed4,
        };

        Store.Global.Add(tournament);
        return tournament;
    }

    public TournamentInfo CreateTournament(List<TeamInfo> seed1, List<TeamInfo> seed2, List<TeamInfo> seed3, List<TeamInfo> seed4)
    {
        // Teams lists seed 1 first through seed 4, and the seed lists themselves are stored, not
        // copied.
        var teams = new List<TeamInfo>();
        teams.AddRange(seed1);
        teams.AddRange(seed2);
        teams.AddRange(seed3);
        teams.AddRange(seed4);
        var tournament = new TournamentInfo()
        {
            Name = Name,
            Symbol = Symbol,
            Teams = teams,
            GoldBase = GoldBase,
            MaterialBase = MaterialBase,
            MaxFirstCount = MaxCount,
            Level = Level,
            Seed1 = seed1,
            Seed2 = seed2,
            Seed3 = seed3,
            Seed4 = seed4,
        };

        Store.Global.Add(tournament);
        return tournament;
    }
}
