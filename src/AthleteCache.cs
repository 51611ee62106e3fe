using System.Collections.Generic;

/// <summary>
/// The stats of an athlete taken once, so drafting and a match read them without going back to the
/// store: attack, defence, experience per champion (by config index) and the trait ids.
/// </summary>
[System.Serializable]
public class AthleteCache
{
    public int ID;
    public int Attack;
    public int Defence;
    public int[] Exps;
    public List<int> HasProp = new List<int>();

    public AthleteCache(Athlete athlete)
    {
        ID = athlete.ID;
        Attack = athlete.Attack;
        Defence = athlete.Defence;
        int count = Store.Global.Config.Game.Champions.Count;
        Exps = new int[count];
        for (int i = 0; i < count; i++) Exps[i] = athlete.GetExp(i);
        foreach (AthleteProperty property in athlete.Properties) HasProp.Add(property.ID);
    }

    protected AthleteCache(AthleteCache other)
    {
        ID = other.ID;
        Attack = other.Attack;
        Defence = other.Defence;
        Exps = (int[])other.Exps.Clone();
        HasProp = new List<int>(other.HasProp);
    }

    public int GetExp(int champ)
    {
        return Exps[champ];
    }

    /// <summary>
    /// Attack, defence and the experience on the champion at index champ.
    /// </summary>
    public int GetStatSum(int champ)
    {
        return Attack + Defence + Exps[champ];
    }
}
