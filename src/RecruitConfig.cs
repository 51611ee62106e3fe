/*
 * Editor template for one recruit type. It prices and times a recruit after facility discounts and
 * rolls a new Athlete from its ranges, champion pool, hair and property tables.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "RecruitConfig", menuName = "DataConfig/RecruitConfig")]
public class RecruitConfig : ScriptableObject
{                  
    public int Type;
    public string Name;
    public int Potential;
    public RangeInfo AgeRange;
    public RangeInfo AttackRange;
    public RangeInfo DefenceRange;
    public RangeInfo ChampionRange;
    public RangeInfo ExpCountRange;
    public RangeInfo SalaryRange;
    public GameConfig Config;
    public HairConfig Hair;
    public PropertyConfig Properties;
    public int Cost;
    public int Term;

    public int UpgradedCost
    {
        get
        {
            int cost = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.RecruitCost;
            // RecruitCost is a percent discount with integer division: Cost 500 and RecruitCost 20
            // give 500 * 80 / 100 = 400.
            return Cost * (100 - cost) / 100;
        }
    }

    public int UpgradedTerm
    {
        get
        {
            // Each RecruitSpeed point shortens Term by one, never below 1, so Term 3 with
            // RecruitSpeed 5 gives 1.
            return Mathf.Max(Term - Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.RecruitSpeed, 1);
        }
    }

    public Athlete CreateAthlete(int patch)
    {
        var champions = Config.GetChampionsByPatch(patch);
        var picked = new List<ChampionInfo>();

        // Removing each pick from champions keeps the drawn champions distinct.
        var count = ExpCountRange.RandomInt();
        for (var i = 0; i < count; ++i)
        {
            var c = champions.RandomSelect(default(UnityRandom));
            champions.Remove(c);
            picked.Add(c);
        }
        
        // Salary below is cut by this same RecruitCost percentage as UpgradedCost.
        var recCost = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.RecruitCost;

        // Attack, Defence, each champion's experience, age and salary are rolled independently
        // from their own ranges.
        return new Athlete(true,
            new AthleteStat
            {
                Attack = ExpValue.ByStatValue(AttackRange.RandomInt()),
                Defence = ExpValue.ByStatValue(DefenceRange.RandomInt()),
                Exp = picked.Select(e => new ChampionExp(e.Name, ExpValue.ByChampValue(ChampionRange.RandomInt()))).ToList(),
            })
        {
            Team = null,
            Potential = Potential,
            Age = AgeRange.RandomInt(),
            Salary = SalaryRange.RandomInt() * (100 - recCost) / 100,
            Look = AthleteLooks.CreateRandom(Hair),
            Result = new PlayerResult(),
            Properties = Properties.CreateProperties(),
        };
    }
}
