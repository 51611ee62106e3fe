using System;

/// <summary>
/// Experience and the value it reaches on the growth curve (GrowthConfig.Stat for attack and
/// defence, GrowthConfig.Champ for champions).
/// </summary>
[Serializable]
public class ExpValue
{
    public int Exp;
    public bool IsChamp;

    static GrowthConfig Growth => Store.Global.Config.Growth;
    ExpParams Params => IsChamp ? Growth.Champ : Growth.Stat;

    public static ExpValue ByStatValue(int value) => new ExpValue { Exp = Growth.Stat.GetExp(value) };

    public static ExpValue ByChampValue(int value) => new ExpValue { Exp = Growth.Champ.GetExp(value), IsChamp = true };

    public int Stat => Growth.Stat.GetStat(Exp);
    public int Champ => Growth.Champ.GetStat(Exp);

    /// <summary>
    /// The fraction of the way to the next value, 0 to 1.
    /// </summary>
    public float StatExp => Fraction(Growth.Stat);
    public float ChampExp => Fraction(Growth.Champ);

    float Fraction(ExpParams p)
    {
        var value = p.GetStat(Exp);
        var from = p.GetExp(value);
        var to = p.GetExp(value + 1);
        return to == from ? 0 : UnityEngine.Mathf.Clamp01((float)(Exp - from) / (to - from));
    }

    public void AddExp(int exp)
    {
        Exp = Math.Max(0, Exp + exp);
    }

    /// <summary>
    /// Moves the value by delta, keeping the fraction toward the next one.
    /// </summary>
    public void AddStat(int delta)
    {
        var p = Params;
        var value = p.GetStat(Exp);
        var rest = Exp - p.GetExp(value);
        Exp = p.GetExp(Math.Max(1, value + delta)) + Math.Max(0, rest);
    }

    public ExpValue Clone() => new ExpValue { Exp = Exp, IsChamp = IsChamp };
}
