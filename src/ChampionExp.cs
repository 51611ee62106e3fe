using System;

[Serializable]
public class ChampionExp
{
    public string Name;
    public ExpValue Value;

    public ChampionExp()
    {
    }

    public ChampionExp(string name, ExpValue value)
    {
        Name = name;
        Value = value;
    }

    /// <summary>
    /// The champion's value, as a slot shows it.
    /// </summary>
    public override string ToString() => $"{Value.Champ}";
}
