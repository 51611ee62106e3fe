/*
 * Generates a team of four athletes from its ranges, with stat and experience bonuses set by the
 * current game difficulty and TeamStatLevel. It registers the athletes and the team in the global
 * Store.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TeamConfig", menuName = "Config/TeamConfig")]
public class TeamConfig : ScriptableObject
{
    public string Name;
    public int Symbol;
    public RangeInfo AttackRange;
    public RangeInfo DefenceRange;
    public RangeInfo ChampionRange;
    public GameConfig Config;
    public DifficultySetting Difficulty;
    public HairConfig Hair;
    public PropertyConfig Properties;
    public int TeamStatLevel;

    public Athlete CreateAthlete()
    {
        // Missing GamePlusData falls back to difficulty 0.
        var difficult = (GameDifficulty) (Store.Global.Get<GamePlusData>(0)?.Difficulty ?? 0);
        var champions = Config.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch);
        
        var champ1 = champions.RandomSelect(default(UnityRandom));
        // Removing the first pick keeps the two champions distinct.
        champions.Remove(champ1);
        var champ2 = champions.RandomSelect(default(UnityRandom));

        // The same bonusStat is added to both stat rolls, and bonusExp to both champion rolls.
        var bonusStat = Difficulty.GetStat(difficult, TeamStatLevel);
        var bonusExp = Difficulty.GetExp(difficult, TeamStatLevel);
                
        var value = new AthleteStat() {
            Attack = ExpValue.ByStatValue(AttackRange.RandomInt() + bonusStat),
            Defence = ExpValue.ByStatValue(DefenceRange.RandomInt() + bonusStat),
            Exp = new List<ChampionExp> {
                new ChampionExp(champ1.Name, ExpValue.ByChampValue(ChampionRange.RandomInt() + bonusExp)),
                new ChampionExp(champ2.Name, ExpValue.ByChampValue(ChampionRange.RandomInt() + bonusExp)),
            }
        };
                
        // Potential 0, salary 100 and age 17 are fixed; only stats, look and properties vary.
        var athlete = new Athlete(true, value)
        {
            Team = null,
            Potential = 0,
            Salary = 100,
            Age = 17,
            Look = AthleteLooks.CreateRandom(Hair),

            Result = new PlayerResult(),
            Properties = Difficulty.GetProperty(difficult, Properties).CreateProperties(),
        };
        // Stored with AddFirst, before CreateTeam adds the team itself.
        Store.Global.AddFirst(athlete);
        return athlete;
    }

    public TeamInfo CreateTeam()
    {
        var team = new TeamInfo
        {
            NameKey = Name,
            Symbol = Symbol,
        };
        // Each of the four athletes is created and stored before the team is added.
        for (int i = 0; i < 4; i++)
            team.AddAthlete(CreateAthlete());

        Store.Global.Add(team);
        return team;
    }
}
