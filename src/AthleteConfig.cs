/*
 * Asset holding a starting athlete's template: attack, defence, two champion names with experience
 * values, salary, age and property names. CreateAthlete turns it into a live Athlete, converts the
 * raw values through ExpValue, and swaps the champion names for random ones unless the champion
 * patch is Classic or Total. It then registers the result in Store.Global.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;



[CreateAssetMenu(fileName = "AthleteConfig", menuName = "Config/AthleteConfig")]
public class AthleteConfig : ScriptableObject
{
    public int Attack;
    public int Defence;
    public string c1;
    public int c1exp;
    public string c2;
    public int c2exp;
    public int Salary;
    public int Age;
    public List<string> Properties;

    public Athlete CreateAthlete(HairConfig config)
    {
        // A missing GamePlusData yields a null Champion, which falls back to patch value 0.
        ChampionPatchType patch = (ChampionPatchType)((int?)Store.Global.Get<GamePlusData>()?.Champion ?? 0);
        var today = Store.Global.Get<TodayData>();
        string n1 = c1;
        string n2 = c2;
        switch (patch)
        {
            case ChampionPatchType.Classic:
            case ChampionPatchType.Total:
                break;
            // Draws two distinct champion names from today's patch pool, so c1 and c2 are ignored
            // here, while c1exp and c2exp still apply to the drawn names.
            default:
                {
                    var champs = Store.Global.Config.Game.GetChampionsByPatch(today.Patch);
                    n1 = champs.RandomSelect(new UnityRandom()).Name;
                    n2 = champs.RandomSelect(new UnityRandom()).Name;
                    while (n1 == n2)
                    {
                        n2 = champs.RandomSelect(new UnityRandom()).Name;
                    }
                }
                break;
        }
        var stat = new AthleteStat()
        {
            Attack = ExpValue.ByStatValue(Attack),
            Defence = ExpValue.ByStatValue(Defence),
            Exp = new List<ChampionExp>()
            {
                new ChampionExp(n1, ExpValue.ByChampValue(c1exp)),
                new ChampionExp(n2, ExpValue.ByChampValue(c2exp)),
            }
        };
        var result = new Athlete(true, stat)
        {
            Team = null,
            Salary = Salary,
            Look = AthleteLooks.CreateRandom(config),
            Result = new PlayerResult(),
            Age = Age,
            Potential = 0,
            Properties = Properties.Select(n => AthleteProperty.Create(n)).ToList(),
        };
        // The athlete is added to the global store before it is returned, so callers receive an
        // already registered instance.
        Store.Global.Add(result);
        return result;
    }
}
