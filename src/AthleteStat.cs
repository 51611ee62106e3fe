using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Attack, defence and champion experience of an athlete; Exp is kept sorted by experience, the
/// best first.
/// </summary>
[Serializable]
public class AthleteStat : ICloneable
{
    public ExpValue Attack;
    public ExpValue Defence;
    public List<ChampionExp> Exp = new List<ChampionExp>();
    public int NewChampExp;

    /// <summary>
    /// Attack, defence and every champion value added up.
    /// </summary>
    public int Sum => Attack.Stat + Defence.Stat + Exp.Sum(e => e.Value.Champ);

    public object Clone()
    {
        return new AthleteStat
        {
            Attack = Attack.Clone(),
            Defence = Defence.Clone(),
            Exp = Exp.ConvertAll(e => new ChampionExp(e.Name, e.Value.Clone())),
            NewChampExp = NewChampExp,
        };
    }

    public void SortExp()
    {
        Exp.Sort((l, r) => r.Value.Exp.CompareTo(l.Value.Exp));
    }

    public ChampionExp GetRawExp(string name) => Exp.Find(e => e.Name == name);

    /// <summary>
    /// The champion's value, or 0 for a champion the athlete does not play.
    /// </summary>
    public int GetExp(string name) => GetRawExp(name)?.Value.Champ ?? 0;

    /// <summary>
    /// Adds experience to a champion, learning it first when new.
    /// </summary>
    public void AddChampionExp(string name, int exp)
    {
        var champ = GetRawExp(name);
        if (champ == null)
        {
            champ = new ChampionExp(name, new ExpValue { IsChamp = true });
            Exp.Add(champ);
        }
        champ.Value.AddExp(exp);
        SortExp();
    }

    public void AddChampionValue(int order, int delta)
    {
        Exp[order].Value.AddStat(delta);
        SortExp();
    }

    public void RemoveChampionExp(string name)
    {
        Exp.RemoveAll(e => e.Name == name);
    }
}
